/*
 * Repository contract for debit notes: a note by id, an item by origin name and id, and saving or
 * deleting items.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface INotaDeDebitoRepository
	{
		ItemDeNotaDeDebito ConsultaItem(string origem, int idOrigem);
		NotaDeDebito ConsultaNota(int idNota);
		void ExcluiItem(ItemDeNotaDeDebito item, bool submitChanges);
		void SalvaItem(ItemDeNotaDeDebito item, bool submitChanges);
	}
}
