/*
 * Declares four Valida overloads that accept stock movements as BOs or as entities, either one at
 * a time or as a sequence. None of them returns a value.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface ISaldoDeEstoqueRepository
	{
		void Valida(IEnumerable<MovimentoDeEstoqueBO> movimentos);
		void Valida(MovimentoDeEstoqueBO movimento);
		void Valida(IEnumerable<MovimentoDeEstoque> movimentos);
		void Valida(MovimentoDeEstoque movimento);
	}
}
