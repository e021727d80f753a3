/*
 * Copies each batch payment into a PagamentoDeTituloBO. The per-title amounts and ids come from
 * the batch item, while the date, method, account, cheque and receipt numbers are shared by every
 * title in the call.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.entity;
using Domain.dto;
using Domain.interfaces;
using Pagamento = Domain.bo.PagamentoDeTitulosBO.Pagamento;

namespace Domain.factory
{
    public class PagamentoDeTituloFactory
    {
        /// <summary>
        /// Returns one object per input payment, in input order; empty input gives an empty list.
        /// </summary>
        public List<PagamentoDeTituloBO> CriaPagamentos(IEnumerable<Pagamento> pagamentosDoLote, DateTime dataPagamento, 
            string formaDePagamento, int? idContaCorrente, string numeroDoCheque, string numeroDoComprovante, IRepositorio repositorio)
        {
            List<PagamentoDeTituloBO> pagamentos = new List<PagamentoDeTituloBO>();

            foreach(Pagamento pagamentoDoLote in pagamentosDoLote)
            {
                PagamentoDeTituloBO pagamento = CriaPagamento(pagamentoDoLote, dataPagamento, formaDePagamento, idContaCorrente, 
                    numeroDoCheque, numeroDoComprovante, repositorio);
                pagamentos.Add(pagamento);
            }
            return pagamentos;
        }

        /// <summary>
        /// ValorPago takes the batch's ValorParaPagamento, and the repository is passed to the
        /// constructor of the new object. Every other value is copied as given.
        /// </summary>
        public PagamentoDeTituloBO CriaPagamento(Pagamento pagamentoDoLote, DateTime dataPagamento, string formaDePagamento, int? idContaCorrente, 
            string numeroDoCheque, string numeroDoComprovante, IRepositorio repositorio)
        {
            PagamentoDeTituloBO pagamento = new PagamentoDeTituloBO(repositorio)
            {
                DataPagamento = dataPagamento,
                DataVencimento = pagamentoDoLote.DataVencimento,
                FormaPagamento = formaDePagamento,
                IdContaAPagar = pagamentoDoLote.IdContaAPagar,
                IdContaCorrente = idContaCorrente,
                IdFornecedor = pagamentoDoLote.IdFornecedor,
                IdNotificacao = pagamentoDoLote.IdNotificacao,
                NumeroDocumento = pagamentoDoLote.NumeroDocumento,
                NumeroCheque = numeroDoCheque,
                NumeroComprovante = numeroDoComprovante,
                NumeroParcela = pagamentoDoLote.NumeroParcela,
                ValorBaixaProvisaoJuros = pagamentoDoLote.ValorBaixaProvisaoJuros,
                ValorDaMulta = pagamentoDoLote.ValorDaMulta,
                ValorDaVariacaoCambial = pagamentoDoLote.ValorDaVariacaoCambial,
                ValorDeOutrosAcrescimos = pagamentoDoLote.ValorDeOutrosAcrescimos,
                ValorDosDescontos = pagamentoDoLote.ValorDosDescontos,
                ValorDosJuros = pagamentoDoLote.ValorDosJuros,
                ValorPago = pagamentoDoLote.ValorParaPagamento,
                ValorPrincipal = pagamentoDoLote.ValorPrincipal
            };
            return pagamento;
        }
    }
}
