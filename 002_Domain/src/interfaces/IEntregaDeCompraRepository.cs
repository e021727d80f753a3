/*
 * Repository contract for purchase deliveries: delete an invoice's deliveries, insert a batch, and
 * total the deliveries per purchase order item.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface IEntregaDeCompraRepository
	{
		void ExcluiEntregasDaNota(int idNota);
		void IncluiEntregas( IEnumerable<EntregaDeCompra> entregas, bool submitChanges );
		List<TotalEntreguePorItemDeOrdemDeCompraDTO> ListaEntregasPorItemDeOrdem(IEnumerable<int> idsItensDeOrdens);
	}
}
