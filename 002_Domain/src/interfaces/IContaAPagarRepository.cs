/*
 * Repository contract for bills payable: lookup by id or by origin names plus an origin id,
 * insert, delete, and linking bills to a financing contract.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface IContaAPagarRepository
	{
		ContaAPagar ConsultaContaAPagar(int idContaAPagar);
		void ExcluiContaAPagar(ContaAPagar contaAPagar, bool submitChanges);
		List<ContaAPagar> ListaContasAPagarPorOrigem(List<string> origens, int idOrigem);
		void SalvaNovaContaAPagar(ContaAPagar contaAPagar, bool submitChanges);
		void VinculaContratoDeFinanciamento(IEnumerable<int> idsContasAPagar, int idContratoDeFinanciamento, bool submitChanges);
	}
}
