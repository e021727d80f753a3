/*
 * Repository contract for purchase invoices that saves the invoice, its items and its withholdings
 * separately, and loads purchase order units of measure.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface INotaFiscalDeCompraRepository
	{
		void CarregaUnidadesDeMedidaDaOrdemDeCompra(NotaFiscalDeCompraBO nota);
		void SalvaItens(NotaFiscalDeCompraBO nota);
		void SalvaNota(NotaFiscalDeCompraBO nota);
		void SalvaRetencoes(NotaFiscalDeCompraBO nota);
	}
}
