/*
 * Loads batch ingredients together with their stock item data and their current balance at the
 * feed storage location, and saves ingredients according to their state. Both Lista overloads
 * follow the same path: read the location from a system parameter, join ingredients to stock
 * items, copy the item data through SetTransientProperties, fetch balances for the distinct
 * products at that one location, then set EstoqueAtual. Salva queues deletes, attaches and inserts
 * on the inherited db context and commits them with a single SubmitChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using BusinessObjects.repository;
using BusinessObjects.dataContext;

namespace BusinessObjects.dao {
	public class IngredienteDeBateladaDAO : DAO<IngredienteDeBatelada> {
		public List<IngredienteDeBatelada> Lista(int idBatelada) {
			int codLocalEstoque = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_LOCAL_DE_ARMAZENAGEM");
			// A parameter value of 0 means no storage location is set, so the method throws before
			// running any query.
			if (codLocalEstoque == 0) {
				throw new Exception("Local de armazenagem de ração não parametrizado!");
			}

			// This is an inner join, so an ingredient whose product has no stock item is left out.
			// ToList runs the query once, so the loop below and the returned list share the same
			// ingredient objects.
			var query = (from itemDeEstoque in db.GetTable<ItemDeEstoque>()
							 join ingrediente in db.GetTable<IngredienteDeBatelada>() on itemDeEstoque.Id equals ingrediente.IdProduto
							 where ingrediente.IdBatelada == idBatelada
							 select new {
								 ingrediente = ingrediente,
								 itemDeEstoque = itemDeEstoque
							 }).ToList();
			var ingredientes = (from q in query
								select q.ingrediente).ToList();
			foreach (var q in query) {
				q.ingrediente.SetTransientProperties(q.itemDeEstoque);
			}

            SaldoDeEstoqueRepository repositoryEstoque = new SaldoDeEstoqueRepository();
            var codLocais = new List<int> { codLocalEstoque };
            // Distinct ensures that a product used by several ingredients is requested only once.
            var codItens = (from i in ingredientes select i.IdProduto).Distinct().ToList();
            var saldosDeEstoque = repositoryEstoque.ListaSaldosAtuais(codLocais, codItens);

            foreach (var ingrediente in ingredientes) {
                var chave = new SaldoDeEstoqueBO.ChaveLocalItem(codLocalEstoque, ingrediente.IdProduto, null);
                // The lookup key is location plus product, with null as its third part. A product
                // with no balance entry gets a new SaldoDeEstoqueBO, so its EstoqueAtual is that
                // object's default Quantidade.
                var saldo = saldosDeEstoque.ContainsKey(chave) ? saldosDeEstoque[chave] : new SaldoDeEstoqueBO();
                ingrediente.EstoqueAtual = saldo.Quantidade;
			}

			return ingredientes;
		}
		/// <summary>
		/// Same steps as the single-batch overload, but for all ingredients whose batch id is in
		/// the list.
		/// </summary>
		public List<IngredienteDeBatelada> Lista(List<int> idsBateladas) {
			int codLocalEstoque = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_LOCAL_DE_ARMAZENAGEM");
			if (codLocalEstoque == 0) {
				throw new Exception("Local de armazenagem de ração não parametrizado!");
			}

			var query = (from itemDeEstoque in db.GetTable<ItemDeEstoque>()
						 join ingrediente in db.GetTable<IngredienteDeBatelada>() on itemDeEstoque.Id equals ingrediente.IdProduto
						 where idsBateladas.Contains(ingrediente.IdBatelada)
						 select new {
						     ingrediente = ingrediente,
						     itemDeEstoque = itemDeEstoque
						 }).ToList();
			var ingredientes = (from q in query
							   select q.ingrediente).ToList();
			foreach (var q in query) {
				q.ingrediente.SetTransientProperties(q.itemDeEstoque);
			}

            SaldoDeEstoqueRepository repositoryEstoque = new SaldoDeEstoqueRepository();
            var codLocais = new List<int> { codLocalEstoque };
            var codItens = (from i in ingredientes select i.IdProduto).Distinct().ToList();
            var saldosDeEstoque = repositoryEstoque.ListaSaldosAtuais(codLocais, codItens);

            foreach (var ingrediente in ingredientes) {
                var chave = new SaldoDeEstoqueBO.ChaveLocalItem(codLocalEstoque, ingrediente.IdProduto, null);
                var saldo = saldosDeEstoque.ContainsKey(chave) ? saldosDeEstoque[chave] : new SaldoDeEstoqueBO();
                ingrediente.EstoqueAtual = saldo.Quantidade;
			}

			return ingredientes;
		}

		public void Salva(IEnumerable<IngredienteDeBatelada> ingredientes) {
			foreach (var ingrediente in ingredientes) {
				// A DELETE with Id 0 was never stored, so nothing is queued for it and it is
				// simply dropped.
				if (ingrediente.State == Domain.type.State.DELETE) {
					if (ingrediente.Id != 0) {
						// GetOriginalEntityState is null for an entity the context does not track.
						// Only such entities are attached, which avoids attaching an already
						// tracked one a second time.
						if (db.GetTable<IngredienteDeBatelada>().GetOriginalEntityState(ingrediente) == null) {
							db.GetTable<IngredienteDeBatelada>().Attach(ingrediente);
						}
						db.GetTable<IngredienteDeBatelada>().DeleteOnSubmit(ingrediente);
					}
				} else if (ingrediente.Id > 0) { //UPDATE
					if (db.GetTable<IngredienteDeBatelada>().GetOriginalEntityState(ingrediente) == null) {
						db.GetTable<IngredienteDeBatelada>().Attach(ingrediente);
					}
				} else { //INSERT
					db.GetTable<IngredienteDeBatelada>().InsertOnSubmit(ingrediente);
				}
			}

			// All queued deletes, updates and inserts are sent in one call; this still runs when
			// the sequence is empty.
			db.SubmitChanges();
		}
	}
}
