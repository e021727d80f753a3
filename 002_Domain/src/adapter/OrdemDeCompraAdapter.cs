/*
 * Moves purchase-order data in two directions. One overload turns a stored order entity into a DTO
 * row for listing, deriving only the exchange-situation key. The others copy an order business
 * object, its items and its instalments onto entities. The order header maps billing, delivery and
 * invoicing addresses as three parallel field groups and ends with the base-class Copia timestamp
 * step. The item and instalment overloads only assign fields. No overload writes to its source or
 * keeps state between calls.
 */
#region Usings

using Domain.bo;
using Domain.entity;
using RENRAVO.Infra;
using Domain.dto;
using Domain.vo;

#endregion

namespace Domain.adapter
{
    public class OrdemDeCompraAdapter : AdapterBase
    {
        /// <summary>
        /// Here the source is the entity, named bo, and the target is a DTO. Values such as totals,
        /// item count and linked requisition numbers are copied, not computed.
        /// </summary>
        public void Adapta(entity.OrdemDeCompra bo, dto.OrdensDeComprasDTO.Ordem dto)
        {
            dto.DataDeElaboracao = bo.DataDeElaboracao;
            dto.EnderecoDeEntrega = bo.EnderecoDeEntrega;
            dto.Id = bo.Id;
            dto.IdMoeda = bo.IdMoeda;
            // The exchange situation is derived from the currency key. IdMoeda 1 gives
            // SituacaoDeCambio.NaoSeAplica, and any other value, say 3, gives
            // SituacaoDeCambio.EmAberto. Only that value's Id is kept.
            dto.IdSituacaoDoCambio = (bo.IdMoeda == 1 ? SituacaoDeCambio.NaoSeAplica : SituacaoDeCambio.EmAberto).Id;
            dto.NomeDaMoeda = bo.NomeDaMoeda;
            dto.NomeDaCultura = bo.NomeDaCultura;
            dto.NomeDaEmpresa = bo.NomeDaEmpresa;
            dto.NomeDoFornecedor = bo.NomeDoFornecedor;
            dto.NumerosDasRequisicoesVinculadas = bo.NumerosDasRequisicoesVinculadas;
            dto.PagaAsString = bo.PagaAsString;
            dto.QuantidadeDeItens = bo.QuantidadeDeItens;
            dto.Situacao = bo.Situacao;
            dto.Titulo = bo.Titulo;
            // The DTO's Destinacao takes the entity's DescricaoImobilizado, one of the few places
            // where the two property names differ.
            dto.Destinacao = bo.DescricaoImobilizado;
            dto.Total = bo.Total;
            dto.ValorAtualEmMoedaCorrente = bo.ValorAtualEmMoedaCorrente;
            dto.ValorBruto = bo.ValorBruto;
            dto.ValorPago = bo.ValorPago;
        }

        /// <summary>
        /// In the header overload, each of the three address groups (Cobranca, Entrega,
        /// Faturamento) has its own street, number, complement, district, city, state and postcode.
        /// Each group is copied separately, so they may differ.
        /// </summary>
        public void Adapta(OrdemDeCompraBO bo, OrdemDeCompra entity)
        {
            entity.BairroDeCobranca = bo.BairroDeCobranca;
            entity.BairroDeEntrega = bo.BairroDeEntrega;
            entity.BairroDeFaturamento = bo.BairroDeFaturamento;
            entity.CepDeCobranca = bo.CepDeCobranca;
            entity.CepDeEntrega = bo.CepDeEntrega;
            entity.CepDeFaturamento = bo.CepDeFaturamento;
            entity.CidadeDeCobranca = bo.CidadeDeCobranca;
            entity.CidadeDeEntrega = bo.CidadeDeEntrega;
            entity.CidadeDeFaturamento = bo.CidadeDeFaturamento;
            entity.ComplementoDeCobranca = bo.ComplementoDeCobranca;
            entity.ComplementoDeEntrega = bo.ComplementoDeEntrega;
            entity.ComplementoDeFaturamento = bo.ComplementoDeFaturamento;
            entity.CondicaoDePagamento = bo.CondicaoDePagamento;
            entity.DadosBancarios = bo.DadosBancarios;
            entity.DataDeElaboracao = bo.DataDeElaboracao;
            entity.Desconto = bo.Desconto;
            entity.EnderecoDeCobranca = bo.EnderecoDeCobranca;
            entity.EnderecoDeEntrega = bo.EnderecoDeEntrega;
            entity.EnderecoDeFaturamento = bo.EnderecoDeFaturamento;
            entity.EstadoDeCobranca = bo.EstadoDeCobranca;
            entity.EstadoDeEntrega = bo.EstadoDeEntrega;
            entity.EstadoDeFaturamento = bo.EstadoDeFaturamento;
            entity.FormaDePagamento = bo.FormaDePagamento;
            entity.Id = bo.Id;
            entity.IdClassificacaoExtraContabil = bo.IdClassificacaoExtraContabil;
            // The entity's IdCliente is read from the business object's IdCiente.
            entity.IdCliente = bo.IdCiente;
            entity.IdCultura = bo.IdCultura;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdFornecedor = bo.IdFornecedor;
            entity.IdMoeda = bo.IdMoeda;
            entity.IdUnidadeDeNegocio = bo.IdUnidadeDeNegocio;
            entity.InscricaoEstadual = bo.InscricaoEstadual;
            entity.NumeroDeCobranca = bo.NumeroDeCobranca;
            entity.NumeroDeEntrega = bo.NumeroDeEntrega;
            entity.NumeroDeFaturamento = bo.NumeroDeFaturamento;
            entity.NumeroDoPedido = bo.NumeroDoPedido;
            entity.Observacoes = bo.Observacoes;
            entity.Paga = bo.Paga;
            entity.PrazoDeEntrega = bo.PrazoDeEntrega;
            entity.QuantidadeDeItens = bo.QuantidadeDeItens;
            entity.RoteiroDeEntrega = bo.RoteiroDeEntrega;
            entity.Situacao = bo.Situacao;
            entity.Titulo = bo.Titulo;
            entity.Total = bo.Total;
            entity.ValorAtualEmMoedaCorrente = bo.ValorAtualEmMoedaCorrente;
            entity.ValorBruto = bo.ValorBruto;
            // The exchange variation and the current-currency values are copied as the business
            // object holds them; nothing here converts currency.
            entity.ValorDaVariacaoCambial = bo.ValorDaVariacaoCambial;
            entity.ValorLiquidoEmMoedaCorrente = bo.ValorLiquidoEmMoedaCorrente;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// In the item overload, the parent order key comes from the item's own IdOrdem. The
        /// stock-item and fixed-asset keys are both copied as given, and no timestamp step follows.
        /// </summary>
        public void Adapta(OrdemDeCompraBO.Item bo, ItemDeOrdemDeCompra entity)
        {
            entity.Aplicacao = bo.Aplicacao;
            entity.Desconto = bo.Desconto;
            entity.Destino = bo.Destino;
            entity.Especificacao = bo.Especificacao;
            entity.Id = bo.Id;
            entity.IdItemDeEstoque = bo.IdItemDeEstoque;
            entity.IdItemDeImobilizado = bo.IdItemDeImobilizado;
            entity.IdOrdem = bo.IdOrdem;
            entity.IdUnidadeDeMedida = bo.IdUnidadeDeMedida;
            entity.NomeDoItem = bo.NomeDoItem;
            entity.Observacoes = bo.Observacoes;
            entity.PrecoUnitario = bo.PrecoUnitario;
            entity.Prioridade = bo.Prioridade;
            entity.Quantidade = bo.Quantidade;
            entity.Referencia = bo.Referencia;
            entity.ReferenciaAlternativa = bo.ReferenciaAlternativa;
            entity.ValorBruto = bo.ValorBruto;
            entity.ValorDaCompra = bo.ValorDaCompra;
            entity.ValorRateioDesconto = bo.ValorRateioDesconto;
            entity.ValorUnitarioMedio = bo.ValorUnitarioMedio;
            entity.ValorNaoReembolsavel = bo.ValorNaoReembolsavel;
        }

        /// <summary>
        /// In the instalment overload, IdOrdem fills IdOrdemDeCompra and Numero fills
        /// NumeroParcela. There is no timestamp step.
        /// </summary>
        public void Adapta(OrdemDeCompraBO.Parcela bo, ParcelaDeOrdemDeCompra entity)
        {
            entity.DataVencimento = bo.DataVencimento;
            entity.Id = bo.Id;
            entity.IdOrdemDeCompra = bo.IdOrdem;
            entity.NumeroParcela = bo.Numero;
            entity.Valor = bo.Valor;
        }
    }
}
