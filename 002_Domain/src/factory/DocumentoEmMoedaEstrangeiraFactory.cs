/*
 * Creates DocumentoEmMoedaEstrangeira records that track exchange rates for a payable, a
 * receivable or a purchase order. A new record starts with its initial and final rate and date
 * both set from the currency's last quote and is marked open. Payables and orders use the sale
 * quote, and receivables use the purchase quote. The other overloads clone an existing record for
 * another document or derive the initial rate from an entry's amounts.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.vo;
using System;

namespace Domain.factory
{
    public class DocumentoEmMoedaEstrangeiraFactory
    {
        /// <summary>
        /// Checks run in this order: missing currency, then a currency without a quote date, then a
        /// missing payable. Each one throws an Exception.
        /// </summary>
        public DocumentoEmMoedaEstrangeira Cria(ContaAPagar contaAPagar, Moeda moeda)
        {
            if (moeda == null)
            {
                throw new Exception("Moeda não informada!");
            }
            if (moeda.DataDaUltimaCotacao == null)
            {
                throw new Exception("Moeda sem cotação no sistema!");
            }
            if (contaAPagar == null)
            {
                throw new Exception("Conta a pagar não informada!");
            }

            return new DocumentoEmMoedaEstrangeira
            {
                TipoDeDocumento = "Conta a Pagar",
                DataDoCambioFinal = moeda.DataDaUltimaCotacao.Value,
                DataDoCambioInicial = moeda.DataDaUltimaCotacao.Value,
                IdDocumento = contaAPagar.Id,
                IdMoeda = moeda.Id,
                TaxaDeCambioFinal = moeda.ValorDaUltimaCotacaoVenda.Value,
                TaxaDeCambioInicial = moeda.ValorDaUltimaCotacaoVenda.Value,
                SituacaoDoCambio = SituacaoDeCambio.EmAberto
            };
        }

        /// <summary>
        /// Runs the same checks as for a payable, but a receivable takes the purchase quote for
        /// both rates.
        /// </summary>
        public DocumentoEmMoedaEstrangeira Cria(ContaAReceber contaAReceber, Moeda moeda)
        {
            if (moeda == null)
            {
                throw new Exception("Moeda não informada!");
            }
            if (moeda.DataDaUltimaCotacao == null)
            {
                throw new Exception("Moeda sem cotação no sistema!");
            }
            if (contaAReceber == null)
            {
                throw new Exception("Conta a receber não informada!");
            }

            return new DocumentoEmMoedaEstrangeira
            {
                TipoDeDocumento = "Conta a Receber",
                DataDoCambioFinal = moeda.DataDaUltimaCotacao.Value,
                DataDoCambioInicial = moeda.DataDaUltimaCotacao.Value,
                IdDocumento = contaAReceber.Id,
                IdMoeda = moeda.Id,
                TaxaDeCambioFinal = moeda.ValorDaUltimaCotacaoCompra.Value,
                TaxaDeCambioInicial = moeda.ValorDaUltimaCotacaoCompra.Value,
                SituacaoDoCambio = SituacaoDeCambio.EmAberto
            };
        }

        /// <summary>
        /// The order's IdOrdem becomes IdDocumento, and the sale quote sets both rates.
        /// </summary>
        public DocumentoEmMoedaEstrangeira Cria(EditaOrdemDeCompraDTO.OrdemDeCompraDTO ordemDeCompra, Moeda moeda)
        {
            if (moeda == null)
            {
                throw new Exception("Moeda não informada!");
            }
            if (moeda.DataDaUltimaCotacao == null)
            {
                throw new Exception("Moeda sem cotação no sistema!");
            }
            if (ordemDeCompra == null)
            {
                throw new Exception("Ordem de compra não informada!");
            }

            return new DocumentoEmMoedaEstrangeira
            {
                TipoDeDocumento = "Ordem de Compra",
                DataDoCambioFinal = moeda.DataDaUltimaCotacao.Value,
                DataDoCambioInicial = moeda.DataDaUltimaCotacao.Value,
                IdDocumento = ordemDeCompra.IdOrdem,
                IdMoeda = moeda.Id,
                TaxaDeCambioFinal = moeda.ValorDaUltimaCotacaoVenda.Value,
                TaxaDeCambioInicial = moeda.ValorDaUltimaCotacaoVenda.Value,
                SituacaoDoCambio = SituacaoDeCambio.EmAberto
            };
        }

        /// <summary>
        /// Reuses a record for another document: the clone gets Id 0, a cleared TimeStamp, the new
        /// IdDocumento and open status.
        /// </summary>
        public DocumentoEmMoedaEstrangeira Cria(DocumentoEmMoedaEstrangeira modelo, int idDocumento)
        {
            var ret = modelo.Clone();

            ret.Id = 0;
            ret.TimeStamp = null;
            ret.IdDocumento = idDocumento;
            ret.SituacaoDoCambio = SituacaoDeCambio.EmAberto;

            return ret;
        }

        /// <summary>
        /// The initial rate is the local total divided by the foreign amount; 5400 / 1000 gives
        /// 5.4. The final rate and date come from the current quote. A null foreign amount throws
        /// InvalidOperationException, and zero throws DivideByZeroException. The result is also
        /// stored on lancamento, which makes ContaAPagarFactory's entry overload take its
        /// foreign-currency branch. Status is set after Calcula.
        /// </summary>
        public DocumentoEmMoedaEstrangeira Cria(LancamentoDeContasAPagarDTO lancamento, ValorDeMoeda valorDeMoeda, decimal valorTotalEmMoedaCorrente)
        {
            if (valorDeMoeda == null)
            {
                throw new Exception("Cotação atual da moeda de origem não encontrada!");
            }

            var ret = new DocumentoEmMoedaEstrangeira();
            ret.DataDoCambioFinal = valorDeMoeda.Data;
            ret.DataDoCambioInicial = lancamento.DataEmissao;
            ret.IdMoeda = lancamento.IdMoeda;
            ret.TaxaDeCambioFinal = valorDeMoeda.ValorVenda;
            ret.TaxaDeCambioInicial = valorTotalEmMoedaCorrente / lancamento.ValorEmMoedaEstrangeira.Value;
            ret.TipoDeDocumento = "Conta a Pagar";
            ret.ValorPrincipal = lancamento.ValorEmMoedaEstrangeira.Value;
            ret.Calcula();
            lancamento.DocumentoEmMoedaEstrangeira = ret;
            ret.SituacaoDoCambio = SituacaoDeCambio.EmAberto;

            return ret;
        }
    }
}
