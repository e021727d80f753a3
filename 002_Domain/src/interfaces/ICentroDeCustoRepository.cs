/*
 * Cost centre repository contract: lookup by id or by a set of ids, plus a pool prepared from a
 * purchase invoice.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface ICentroDeCustoRepository
	{
		CentroDeCustoBO ConsultaCentro(Int32 idCentro);
		void CriaPool(NotaFiscalDeCompraBO nota);
		List<CentroDeCustoBO> ListaCentrosDeCustosBO(IEnumerable<int> idsCentrosDeCustos);
	}
}
