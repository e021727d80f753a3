/*
 * Maps an inbound weighing ticket business object onto the generic Romaneio entity, and each of
 * its quality discounts onto a discount entity. Entries always get fixed values for purpose,
 * freight calculation and invoice exemption. The business object's weights land in the
 * destination-side columns, and each discount is marked as a destination discount to match.
 */
namespace Domain.adapter
{
    using System;

    using Domain.bo;
    using Domain.entity;

    public class RomaneioDeEntradaAdapter : AdapterBase
    {
        public void Adapta(RomaneioDeEntradaBO bo, Romaneio entity)
        {
            // The TimeStamp is passed to Copia before any field is set.
            this.Copia(bo.TimeStamp, entity.TimeStamp);
            entity.ContabilizarFreteSeHouver = true;
            entity.DataDaEntrada = bo.DataDaEntrada;
            // An inbound ticket has a single date, so the exit date is set equal to the entry
            // date.
            entity.DataDaSaida = bo.DataDaEntrada;
            // Clock time of adaptation, not a date taken from the business object.
            entity.DataEHora = DateTime.Now;
            entity.DispensaFatura = false;
            // Purpose is always "ARMAZENAGEM" and freight is calculated by destination weight.
            entity.Finalidade = "ARMAZENAGEM";
            entity.FormaDeCalculoFrete = "PESO DESTINO";
            entity.Id = bo.Id;
            entity.IdAnoAgricola = bo.IdAnoAgricola;
            entity.IdFazenda = bo.IdFazenda;
            entity.IdItemDeEstoque = bo.IdItemDeEstoque;
            entity.IdLavoura = bo.IdLavoura;
            entity.IdDeterminacaoDeUmidade = bo.IdDeterminacaoDeUmidade;
            // Storage location becomes the destination. The id comes from IdLocalDeArmazenagem,
            // but the name on the later line dereferences LocalDeArmazenagem, which must therefore
            // be loaded and non-null.
            entity.IdLocalDestino = bo.IdLocalDeArmazenagem;
            entity.IdPesagem = bo.IdPesagem;
            entity.IdProdutor = bo.IdProdutor;
            entity.IdTabelaDeClassificacao = bo.IdTabelaDeClassificacao;
            entity.IdTransportadora = bo.IdTransportadora;
            entity.IdUsuario = bo.IdUsuario;
            // With no weighing id the method is "ESTIMATIVA", otherwise "PESAGEM".
            entity.MetodoDePesagem = !bo.IdPesagem.HasValue ? "ESTIMATIVA" : "PESAGEM";
            entity.NomeDoLocalDeDestino = bo.LocalDeArmazenagem.Nome;
            entity.NomeDoMotorista = bo.NomeDoMotorista;
            entity.NumeroNotaFiscalOrigem = bo.NumeroNotaFiscalOrigem;
            entity.NumeroRomaneioOrigem = bo.NumeroRomaneioOrigem;
            entity.Observacoes = bo.Observacoes;
            // Gross, discount, net and clean-and-dry net weights map to their destination
            // counterparts. PesoLimpoESeco becomes PesoLiquidoFinalDestino.
            entity.PesoBrutoDestino = bo.PesoBruto;
            entity.PesoDescontadoNoDestino = bo.PesoDesconto;
            entity.PesoLiquidoDestino = bo.PesoLiquido;
            entity.PesoLiquidoFinalDestino = bo.PesoLimpoESeco;
            entity.PlacaDoVeiculo1 = bo.PlacaDoVeiculo1;
            entity.PlacaDoVeiculo2 = bo.PlacaDoVeiculo2;
            entity.PMSSeco = bo.PMSSeco;
            entity.PMSUmido = bo.PMSUmido;
            // The unit value is stored as the list price, PrecoDePauta.
            entity.PrecoDePauta = bo.ValorUnitario;
            entity.Safra = bo.Safra;
            entity.TaraDestino = bo.Tara;
            entity.TipoDeOrigem = bo.TipoDeOrigem;
            entity.NumeroDoConhecimento = bo.NumeroDoConhecimento;
            entity.PesoBaseDescontoFrete = bo.PesoBaseDescontoFrete;
            entity.FretePorTonelada = bo.FretePorTonelada;
            entity.PesoBaseFrete = bo.PesoBaseFrete;
            entity.PrecoReferenciaDescontoFrete = bo.PrecoReferenciaDescontoFrete;
            entity.ValorBrutoFrete = bo.ValorBrutoFrete;
            entity.ValorDescontoFrete = bo.ValorDescontoFrete;
            entity.ValorLiquidoFrete = bo.ValorLiquidoFrete;
            entity.DeclarouSojaIntacta = bo.DeclarouSojaIntacta;
            entity.NumeroTesteSojaIntacta = bo.NumeroTesteSojaIntacta;
            entity.TesteSojaIntactaPositivo = bo.TesteSojaIntactaPositivo;
        }

        public void Adapta(RomaneioDeEntradaBO.Desconto bo, DescontoEmRomaneio entity)
        {
            entity.IdRomaneio = bo.IdRomaneio;
            entity.IdVariavel = bo.IdVariavel;
            entity.PercentagemDesconto = bo.PercentagemDesconto;
            entity.PercentagemObservada = bo.PercentagemObservada;
            entity.PesoBase = bo.PesoBase;
            entity.PesoDesconto = bo.PesoDesconto;
            // Always tagged "DESTINO", matching the destination weights written by the ticket
            // overload.
            entity.Tipo = "DESTINO";
        }
    }
}
