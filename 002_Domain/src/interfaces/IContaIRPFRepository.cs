/*
 * Repository contract for IRPF accounts: lookup by id, lists of all accounts or of given ids,
 * saves of one or many, activation changes and the highest reduced code.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface IContaIRPFRepository
	{
		ContaIRPFBO ConsultaConta(int idConta);
		int ConsultaMaiorCodigoReduzido();
		List<ContaIRPFBO> ListaContas();
		List<ContaIRPFBO> ListaContas(List<int> ids);
		void Salva(ContaIRPFBO conta);
		void Salva(IEnumerable<ContaIRPFBO> contas);
		void SalvaAlteracaoDeSituacao(int idConta, Boolean isAtiva);
	}
}
