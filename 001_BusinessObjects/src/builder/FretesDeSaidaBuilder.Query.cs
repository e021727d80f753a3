/*
 * Supplies the base query of the outbound-freight report. It takes loads that are not for storage,
 * joined to their view row, carrier, producer company, stock item and, when present, their Lavoura
 * record, limited to the allowed producer companies. Each access to the property builds a new
 * deferred IQueryable, so callers can add filters and ordering before it runs.
 */
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class FretesDeSaidaBuilder
    {
        /// <summary>
        /// Freights of the outbound loads (any purpose other than storage) that have a carrier,
        /// of the permitted companies (the load's producer), with the names of the carrier,
        /// producer, product and the field, crop and contract data of the load.
        /// </summary>
        private IQueryable<FretesDeSaidaDTO.Item> Query
        {
            get
            {
                // Both properties are read into locals when the getter runs. The query then uses
                // those values, and UnidadeDeArea is the same on every row.
                var idsEmpresas = IdsEmpresas;
                var unidadeDeArea = UnidadeDeArea;
                // Inner joins drop loads lacking a matching view row, carrier, producer or stock
                // item, so loads without a carrier never appear. Only the Lavoura join is a left
                // join. A Finalidade of ARMAZENAGEM is excluded, and any other value passes.
                return from romaneio in Db.GetTable<Romaneio>()
                       join view in Db.GetTable<ViewRomaneio>() on romaneio.Id equals view.Id
                       join transportadora in Db.GetTable<ClienteFornecedorEntity>() on romaneio.IdTransportadora equals (int?)transportadora.Id
                       join produtor in Db.GetTable<Empresa>() on romaneio.IdProdutor equals (int?)produtor.Id
                       join item in Db.GetTable<ItemDeEstoque>() on romaneio.IdItemDeEstoque equals item.Id
                       join l in Db.GetTable<Lavoura>() on romaneio.IdLavoura equals (int?)l.Id into lavouras
                       from lavoura in lavouras.DefaultIfEmpty()
                       where romaneio.Finalidade != "ARMAZENAGEM"
                          && idsEmpresas.Contains(produtor.Id)
                       select new FretesDeSaidaDTO.Item
                       {
                           // The producer name comes from RazaoSocial, not Nome. NumeroDoContrato,
                           // CodigoDoTalhao, NomeDaCultura, NomeDaVariedade, NomeDoLocalDeOrigem
                           // and NomeDoCliente come from ViewRomaneio, the rest from the load
                           // itself. AreaDaLavoura is 0 when the load has no Lavoura record.
                           Id = romaneio.Id,
                           IdAnoAgricola = romaneio.IdAnoAgricola,
                           Safra = romaneio.Safra,
                           IdEmpresa = produtor.Id,
                           NumeroRomaneioOrigem = romaneio.NumeroRomaneioOrigem,
                           NumeroNotaFiscalOrigem = romaneio.NumeroNotaFiscalOrigem,
                           DataDaSaida = romaneio.DataDaSaida,
                           NomeDoProdutor = produtor.RazaoSocial,
                           IdTransportadora = transportadora.Id,
                           NomeDaTransportadora = transportadora.Nome,
                           NomeDoMotorista = romaneio.NomeDoMotorista,
                           NumeroDoConhecimento = romaneio.NumeroDoConhecimento,
                           SerieDoConhecimento = romaneio.SerieDoConhecimento,
                           NomeDoItemDeEstoque = item.Nome,
                           NumeroDoContrato = view.NumeroDoContrato,
                           TipoDeOrigem = romaneio.TipoDeOrigem,
                           CodigoDoTalhao = view.CodigoDoTalhao,
                           NomeDaCultura = view.NomeDaCultura,
                           NomeDaVariedade = view.NomeDaVariedade,
                           AreaDaLavoura = lavoura == null ? 0 : lavoura.Area,
                           UnidadeDeArea = unidadeDeArea,
                           NomeDoLocalDeOrigem = view.NomeDoLocalDeOrigem,
                           PesoLiquidoOrigem = romaneio.PesoLiquidoOrigem,
                           PesoLiquidoDestino = romaneio.PesoLiquidoDestino,
                           FormaDeCalculoFrete = romaneio.FormaDeCalculoFrete,
                           PesoBaseFrete = romaneio.PesoBaseFrete,
                           FretePorTonelada = romaneio.FretePorTonelada,
                           ValorBrutoFrete = romaneio.ValorBrutoFrete,
                           PesoBaseDescontoFrete = romaneio.PesoBaseDescontoFrete,
                           PrecoReferenciaDescontoFrete = romaneio.PrecoReferenciaDescontoFrete,
                           ValorDescontoFrete = romaneio.ValorDescontoFrete,
                           ValorLiquidoFrete = romaneio.ValorLiquidoFrete,
                           IdAutorizacaoDePagamentoDoFrete = romaneio.IdAutorizacaoDePagamentoDoFrete,
                           NomeDoCliente = view.NomeDoCliente,
                           DataFechamentoFrete = romaneio.DataFechamentoFrete,
                           ContabilizarFreteSeHouver = romaneio.ContabilizarFreteSeHouver
                       };
            }
        }
    }
}
