/*
 * Repository contract for stock movements, addressed by movement ids or by an origin name with one
 * or many origin ids. Lists, saves and deletes come in those forms, and two overloads take a
 * submitChanges flag.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface IMovimentoDeEstoqueRepository
	{
		void ExcluiMovimentos(string origem, int idOrigem);
		void ExcluiMovimentos(string origem, int idOrigem, bool submitChanges);
		void ExcluiMovimentos(string origem, IEnumerable<int> idsOrigens);
		List<MovimentoDeEstoqueBO> Lista( IEnumerable<int> ids);
		List<MovimentoDeEstoqueBO> Lista(string origem, int idOrigem);
		List<MovimentoDeEstoqueBO> Lista(string origem, IEnumerable<int> idsOrigens);
		void Salva(IEnumerable<MovimentoDeEstoqueBO> movimentos);
		void Salva(MovimentoDeEstoqueBO movimento);
		void Salva(MovimentoDeEstoqueBO movimento, bool submitChanges);
	}
}
