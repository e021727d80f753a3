/*
 * Repository contract for financial movements: lookup by id, the movements of one transfer, save,
 * and loading a pool from a start date.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface IMovimentacaoFinanceiraRepository
	{
		void CarregaPool(DateTime dataInicial);
		MovimentacaoFinanceiraBO ConsultaMovimentacao(int idMovimentacao);
		List<MovimentacaoFinanceiraBO> ListaMovimentacoesDaTransferencia(int idTransferencia);
		void SalvaMovimentacao(MovimentacaoFinanceiraBO movimentacao);
	}
}
