/*
 * Repository contract for accounting entries, keyed either by their own id or by an origin name
 * paired with the id of the record that produced them. Its members read, list, save and delete
 * entries by either key, one entry at a time or in batches.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface ILancamentoContabilRepository
	{
		Domain.bo.LancamentoContabilBO Consulta(int idLancamento);
		Domain.bo.LancamentoContabilBO Consulta(string origem, int idOrigem);
		void Exclui(Domain.bo.LancamentoContabilBO lancamento);
		void Exclui(IEnumerable<Domain.bo.LancamentoContabilBO> lancamentos);
		void Exclui(string origem, int idOrigem);
		void Exclui(string origem, IEnumerable<int> idsOrigens);
		List<Domain.bo.LancamentoContabilBO> Lista(Domain.dto.FiltroDeLancamentosContabeisDTO filtro);
		List<Domain.bo.LancamentoContabilBO> Lista(string origem, List<int> idsOrigens);
		List<Domain.bo.LancamentoContabilBO> Lista(List<string> origens, DateTime dataInicial);
		void Salva(Domain.bo.LancamentoContabilBO lancamento);
		void Salva(IEnumerable<Domain.bo.LancamentoContabilBO> lancamentos);
	}
}
