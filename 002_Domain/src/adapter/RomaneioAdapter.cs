/*
 * Fills DTO items that the caller supplies with romaneio data. One overload reads a Romaneio
 * entity into a RomaneiosDTO.Item, another builds the same kind of item from a
 * RomaneioDeEntradaDTO plus a Lavoura, and the third reads a Romaneio into a
 * FretesDeSaidaDTO.Item. Each method writes into the object it is given and returns nothing, so
 * the caller creates and keeps the target, and any value already in a mapped field is overwritten.
 * No argument is checked for null, so a null one fails on its first property access.
 */
using Domain.proxy;

namespace Domain.adapter
{
    public class RomaneioAdapter
    {
        /// <summary>
        /// Straight copy, with the contract's caption going into DescricaoDoContrato. This overload
        /// and the next one write the same 29 fields of the item, so a list can mix rows filled by
        /// either.
        /// </summary>
        public void Adapta(Domain.entity.Romaneio entity, Domain.dto.RomaneiosDTO.Item dto)
        {
            dto.DescricaoDoContrato = entity.CaptionDoContrato;
            dto.TipoDeOrigem = entity.TipoDeOrigem;
            dto.NomeDoLocalDeOrigem = entity.NomeDoLocalDeOrigem;
            dto.CodigoDoTalhao = entity.CodigoDoTalhao;
            dto.NomeDoTalhao = entity.NomeDoTalhao;
            dto.NomeDaCultura = entity.NomeDaCultura;
            dto.NomeDaVariedade = entity.NomeDaVariedade;
            dto.DataDaEntrada = entity.DataDaEntrada;
            dto.DataDaSaida = entity.DataDaSaida;
            dto.DiferencaPesosLiquidosFinais = entity.DiferencaPesosLiquidosFinais;
            dto.Finalidade = entity.Finalidade;
            dto.Id = entity.Id;
            dto.IdFatura = entity.IdFatura;
            dto.IdDeterminacaoDeUmidade = entity.IdDeterminacaoDeUmidade;
            dto.NomeDoCliente = entity.NomeDoCliente;
            dto.NomeDoLocalDeDestino = entity.NomeDoLocalDeDestino;
            dto.NomeDoProdutor = entity.NomeDoProdutor;
            dto.NumeroNotaFiscalOrigem = entity.NumeroNotaFiscalOrigem;
            dto.NumeroNotaFiscalDestino = entity.NumeroNotaFiscalDestino;
            dto.NumeroRomaneioDestino = entity.NumeroRomaneioDestino;
            dto.NumeroRomaneioOrigem = entity.NumeroRomaneioOrigem;
            dto.PesoLiquidoDestino = entity.PesoLiquidoDestino;
            dto.PesoLiquidoFinalDestino = entity.PesoLiquidoFinalDestino;
            dto.PesoLiquidoFinalOrigem = entity.PesoLiquidoFinalOrigem;
            dto.PesoLiquidoOrigem = entity.PesoLiquidoOrigem;
            dto.PlacaDoVeiculo1 = entity.PlacaDoVeiculo1;
            dto.DeclarouSojaIntacta = entity.DeclarouSojaIntacta;
            dto.NumeroTesteSojaIntacta = entity.NumeroTesteSojaIntacta;
            dto.TesteSojaIntactaPositivo = entity.TesteSojaIntactaPositivo;
        }

        /// <summary>
        /// Builds a list row for an entry that has no Romaneio entity. Talhão, cultura and
        /// variedade come from lavoura and the rest from bo, while fields with no source in either
        /// get fixed values.
        /// </summary>
        public void Adapta(Domain.dto.RomaneioDeEntradaDTO bo, Domain.entity.Lavoura lavoura, Domain.dto.RomaneiosDTO.Item dto)
        {
            // Contract and client become empty strings rather than null, while the invoice, the
            // destination invoice and the destination romaneio number below are set to null.
            dto.DescricaoDoContrato = string.Empty;
            dto.TipoDeOrigem = bo.TipoDeOrigem;
            dto.NomeDoLocalDeOrigem = bo.NomeDoLocalDeArmazenagem;
            dto.CodigoDoTalhao = lavoura.CodigoDoTalhao;
            dto.NomeDoTalhao = lavoura.NomeDoTalhao;
            dto.NomeDaCultura = lavoura.NomeDaCultura;
            dto.NomeDaVariedade = lavoura.NomeDaVariedade;
            dto.DataDaEntrada = bo.DataDaEntrada;
            // No exit date is read from bo, so the entry date fills both dates.
            dto.DataDaSaida = bo.DataDaEntrada;
            dto.DiferencaPesosLiquidosFinais = 0;
            // Purpose is fixed to "ARMAZENAGEM", and the storage location name below fills both
            // the origin and the destination.
            dto.Finalidade = "ARMAZENAGEM";
            dto.Id = bo.Id;
            dto.IdFatura = null;
            dto.IdDeterminacaoDeUmidade = bo.IdDeterminacaoDeUmidade;
            dto.NomeDoCliente = string.Empty;
            dto.NomeDoLocalDeDestino = bo.NomeDoLocalDeArmazenagem;
            dto.NomeDoProdutor = bo.NomeDoProdutor;
            dto.NumeroNotaFiscalOrigem = bo.NumeroNotaFiscalOrigem;
            dto.NumeroNotaFiscalDestino = null;
            dto.NumeroRomaneioDestino = null;
            dto.NumeroRomaneioOrigem = bo.NumeroRomaneioOrigem;
            // Only the destination weights come from bo: PesoLiquido becomes the destination net
            // weight and PesoLimpoESeco the final destination weight, while both origin weights
            // and the difference stay at 0.
            dto.PesoLiquidoDestino = bo.PesoLiquido;
            dto.PesoLiquidoFinalDestino = bo.PesoLimpoESeco;
            dto.PesoLiquidoFinalOrigem = 0;
            dto.PesoLiquidoOrigem = 0;
            dto.PlacaDoVeiculo1 = bo.PlacaDoVeiculo1;
            dto.DeclarouSojaIntacta = bo.DeclarouSojaIntacta;
            dto.NumeroTesteSojaIntacta = bo.NumeroTesteSojaIntacta;
            dto.TesteSojaIntactaPositivo = bo.TesteSojaIntactaPositivo;
        }

        /// <summary>
        /// Freight row, copied mostly from the entity's fields of the same name.
        /// </summary>
        public void Adapta(Domain.entity.Romaneio entity, Domain.dto.FretesDeSaidaDTO.Item frete)
        {
            frete.AreaDaLavoura = entity.AreaDaLavoura;
            frete.CodigoDoTalhao = entity.CodigoDoTalhao;
            frete.ContabilizarFreteSeHouver = entity.ContabilizarFreteSeHouver;
            frete.DataDaSaida = entity.DataDaSaida;
            frete.DataFechamentoFrete = entity.DataFechamentoFrete;
            frete.FormaDeCalculoFrete = entity.FormaDeCalculoFrete;
            frete.FretePorTonelada = entity.FretePorTonelada;
            frete.Id = entity.Id;
            frete.IdAutorizacaoDePagamentoDoFrete = entity.IdAutorizacaoDePagamentoDoFrete;
            frete.IdEmpresa = entity.IdEmpresa;
            // A romaneio with no carrier id gives IdTransportadora 0.
            frete.IdTransportadora = entity.IdTransportadora ?? 0;
            frete.NomeDaCultura = entity.NomeDaCultura;
            frete.NomeDaTransportadora = entity.NomeDaTransportadora;
            frete.NomeDaVariedade = entity.NomeDaVariedade;
            frete.NomeDoCliente = entity.NomeDoCliente;
            frete.NomeDoItemDeEstoque = entity.NomeDoItemDeEstoque;
            frete.NomeDoLocalDeOrigem = entity.NomeDoLocalDeOrigem;
            frete.NomeDoMotorista = entity.NomeDoMotorista;
            frete.NomeDoProdutor = entity.NomeDoProdutor;
            frete.NumeroDoConhecimento = entity.NumeroDoConhecimento;
            frete.NumeroDoContrato = entity.NumeroDoContrato;
            frete.NumeroNotaFiscalOrigem = entity.NumeroNotaFiscalOrigem;
            frete.NumeroRomaneioOrigem = entity.NumeroRomaneioOrigem;
            frete.PesoBaseDescontoFrete = entity.PesoBaseDescontoFrete;
            frete.PesoBaseFrete = entity.PesoBaseFrete;
            frete.PesoLiquidoDestino = entity.PesoLiquidoDestino;
            // The row's origin weight is the entity's final origin weight, not its raw
            // PesoLiquidoOrigem, while the destination weight is the raw PesoLiquidoDestino.
            frete.PesoLiquidoOrigem = entity.PesoLiquidoFinalOrigem;
            frete.PlacaDoVeiculo1 = entity.PlacaDoVeiculo1;
            frete.PrecoReferenciaDescontoFrete = entity.PrecoReferenciaDescontoFrete;
            frete.SerieDoConhecimento = entity.SerieDoConhecimento;
            frete.TipoDeOrigem = entity.TipoDeOrigem;
            frete.UnidadeDeArea = entity.UnidadeDeArea;
            frete.ValorBrutoFrete = entity.ValorBrutoFrete;
            frete.ValorDescontoFrete = entity.ValorDescontoFrete;
            frete.ValorLiquidoFrete = entity.ValorLiquidoFrete;
        }
    }
}
