/*
 * Repository contract for bill payments: lists by financial movement, by bills payable or by
 * offset advance, the origin document numbers of a payment, saving, and pools loaded from a start
 * date.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface IPagamentoDeTituloRepository
	{
		void CarregaPoolPorAdiantamentoCompensado(DateTime dataInicial);
		void CarregaPoolPorMovimentacaoFinanceira(DateTime dataInicial);
		List<PagamentoDeTituloBO> ListaCompensacoesDoAdiantamento(int idAdiantamento);
		List<int> ListaNumerosDosDocumentosDeOrigem(int idPagamento);
		List<PagamentoDeTituloBO> ListaPagamentosDaMovimentacao(int idMovimentacaoFinanceira);
		List<PagamentoDeTituloBO> ListaPagamentosDosTitulos(IEnumerable<int> idsContasAPagar);
		void SalvaPagamento(PagamentoDeTituloBO pagamento);
	}
}
