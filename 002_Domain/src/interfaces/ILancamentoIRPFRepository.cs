/*
 * Repository contract for IRPF entries: insert a batch, save one, and delete by origin ids or from
 * a start date onward.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface ILancamentoIRPFRepository
	{
		void ExcluiLancamentosAPartirDe(DateTime dataInicial);
		void ExcluiLancamentosDasOrigens(IEnumerable<int> idsOrigens);
		void Inclui(IEnumerable<LancamentoIRPFBO> lancamentos);
		void Salva(LancamentoIRPFBO lancamento);
	}
}
