/*
 * Repository contract for ledger accounts: lookups by id, by parameter name or as lists, saves of
 * one or many, activation changes, and the highest reduced code in use.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface IContaContabilRepository
	{
		void AtualizaCache();
		ContaContabilBO ConsultaConta( int idConta );
		ContaContabilBO ConsultaContaParametrizada( string nomeDoParametro );
		int ConsultaMaiorCodigoReduzido();
		List<ContaContabilBO> ListaContas();
		List<ContaContabilBO> ListaContas( List<int> ids );
		void Salva( ContaContabilBO conta );
		void Salva( IEnumerable<ContaContabilBO> contas );
		void SalvaAlteracaoDeSituacao( int idConta, bool isAtiva );
	}
}
