/*
 * Declares three unit-of-measure lookups: one by id, one for all units, and one that takes a list
 * of integer ids.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface IUnidadeDeMedidaRepository
	{
		UnidadeDeMedidaBO ConsultaUnidade(int idUnidade);
		List<UnidadeDeMedidaBO> ListaUnidades();
		List<UnidadeDeMedidaBO> ListaUnidades(List<int> ids);
	}
}
