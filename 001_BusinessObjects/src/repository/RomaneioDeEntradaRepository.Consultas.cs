/*
 * Builds a deferred LINQ query that turns each ticket with a destination storage location into a
 * RomaneioDeEntradaDTO. It joins the storage location, the stock item and, when there is one, the
 * producer. Nothing runs against the database until a caller adds its own filters or ordering and
 * enumerates the result. Those filters then become part of the same SQL statement.
 */
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
  public partial class RomaneioDeEntradaRepository
  {
    /// <summary>
    /// Incoming tickets (those with a destination storage location), read back the way
    /// RomaneioDeEntradaAdapter stores them, with the names of location, item and producer.
    /// Discounts and freight accounts are loaded apart.
    /// </summary>
    private IQueryable<RomaneioDeEntradaDTO> QueryRomaneiosDTO
    {
      // Each read builds and returns a new IQueryable, so the property keeps no state between
      // calls.
      get
      {
        // Location and item are inner joins, so a ticket whose location or item row is missing is
        // left out. The producer is a group join with DefaultIfEmpty, which is a left join, so a
        // ticket without a producer still appears and NomeDoProdutor comes back null.
        // IdLocalDestino.Value is read only for rows that passed the null filter above.
        return from r in Db.GetTable<Romaneio>()
               where r.IdLocalDestino != null
               join local in Db.LocaisDeArmazenagem on r.IdLocalDestino.Value equals local.Id
               join item in Db.GetTable<ItemDeEstoque>() on r.IdItemDeEstoque equals item.Id
               join produtor in Db.GetTable<ClienteFornecedorEntity>() on r.IdProdutor equals (int?)produtor.Id into produtores
               from produtor in produtores.DefaultIfEmpty()
               select new RomaneioDeEntradaDTO
               {
                 // The weights come from the destination-side columns, from PesoBrutoDestino
                 // through PesoLiquidoFinalDestino, so origin-side weights never reach this DTO.
                 // ValorUnitario is taken from PrecoDePauta and HoraDaEntrada from DataEHora.
                 Id = r.Id,
                 TimeStamp = r.TimeStamp,
                 DataDaEntrada = r.DataDaEntrada,
                 HoraDaEntrada = r.DataEHora,
                 IdLocalDeArmazenagem = r.IdLocalDestino.Value,
                 IdPesagem = r.IdPesagem,
                 PlacaDoVeiculo1 = r.PlacaDoVeiculo1,
                 PlacaDoVeiculo2 = r.PlacaDoVeiculo2,
                 NomeDoMotorista = r.NomeDoMotorista,
                 IdItemDeEstoque = r.IdItemDeEstoque,
                 IdAnoAgricola = r.IdAnoAgricola,
                 Safra = r.Safra,
                 TipoDeOrigem = r.TipoDeOrigem,
                 IdLavoura = r.IdLavoura,
                 IdFazenda = r.IdFazenda,
                 IdProdutor = r.IdProdutor,
                 NomeDoProdutor = produtor == null ? null : produtor.Nome,
                 NumeroRomaneioOrigem = r.NumeroRomaneioOrigem,
                 NumeroNotaFiscalOrigem = r.NumeroNotaFiscalOrigem,
                 IdTabelaDeClassificacao = r.IdTabelaDeClassificacao,
                 IdUsuario = r.IdUsuario,
                 PesoBruto = r.PesoBrutoDestino,
                 Tara = r.TaraDestino,
                 PesoLiquido = r.PesoLiquidoDestino,
                 PesoDesconto = r.PesoDescontadoNoDestino,
                 PesoLimpoESeco = r.PesoLiquidoFinalDestino,
                 Observacoes = r.Observacoes,
                 ValorUnitario = r.PrecoDePauta,
                 NomeDoLocalDeArmazenagem = local.Nome,
                 NomeDoItemDeEstoque = item.Nome,
                 IdTransportadora = r.IdTransportadora,
                 NumeroDoConhecimento = r.NumeroDoConhecimento,
                 PesoBaseFrete = r.PesoBaseFrete,
                 FretePorTonelada = r.FretePorTonelada,
                 ValorBrutoFrete = r.ValorBrutoFrete,
                 PesoBaseDescontoFrete = r.PesoBaseDescontoFrete,
                 PrecoReferenciaDescontoFrete = r.PrecoReferenciaDescontoFrete,
                 ValorDescontoFrete = r.ValorDescontoFrete,
                 ValorLiquidoFrete = r.ValorLiquidoFrete,
                 DataFechamentoFrete = r.DataFechamentoFrete,
                 IdDeterminacaoDeUmidade = r.IdDeterminacaoDeUmidade,
                 PMSUmido = r.PMSUmido,
                 PMSSeco = r.PMSSeco,
                 DeclarouSojaIntacta = r.DeclarouSojaIntacta,
                 NumeroTesteSojaIntacta = r.NumeroTesteSojaIntacta,
                 TesteSojaIntactaPositivo = r.TesteSojaIntactaPositivo
               };
      }
    }
  }
}
