/*
 * Repository contract that lists the withholdings of a financial movement's receipts, with a
 * member that loads their pool.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface IFaturaRepository
	{
		void CarregaPoolDeRetencoesPorMovimentacaoFinanceira();
		List<RetencaoEmRecebimentoDeTituloDTO> ListaRetencoesDeMovimentacaoFinanceira(int idMovimentacaoFinanceira);
	}
}
