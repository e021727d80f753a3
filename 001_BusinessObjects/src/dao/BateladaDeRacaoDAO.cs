/*
 * Data access for feed batches. Each lookup builds a filtered batch query and passes it to
 * montaBateladas, which joins it with the stock-item table and fills in each batch's item name.
 * The collection save stages inserts, updates and deletes, then commits them together in one
 * SubmitChanges.
 */
namespace BusinessObjects.dao {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Domain.entity;

	public class BateladaDeRacaoDAO: DAO<BateladaDeRacao> {
		/// <summary>
		/// Dates are compared for exact equality, so any time part must match as well.
		/// </summary>
		public List<BateladaDeRacao> ListaBateladasDaData(DateTime data) {
			var query = (from batelada in db.GetTable<BateladaDeRacao>()
						 where batelada.DataDeProducao == data
						 select batelada)
						 ;
			return montaBateladas(query);

		}

		public List<BateladaDeRacao> ListaBateladas(IEnumerable<int> idsBateladas) {
			var query = (from batelada in db.GetTable<BateladaDeRacao>()
			             where idsBateladas.Contains(batelada.Id)
						 select batelada)
						 ;
			return montaBateladas(query);

		}

		public BateladaDeRacao Consulta(int idBatelada) {
			IQueryable<BateladaDeRacao> queryBase;
			if(db.BateladasDeRacaoCache != null) {
				// The cache is filtered in memory; AsQueryable lets montaBateladas join it with
				// the stock-item table.
				queryBase = ((System.Collections.IEnumerable) db.BateladasDeRacaoCache).Cast<BateladaDeRacao>().Where(batelada => batelada.Id == idBatelada).AsQueryable();
			} else {
				queryBase = from batelada in (IQueryable<BateladaDeRacao>) db.GetTable<BateladaDeRacao>()
							where batelada.Id == idBatelada
							select batelada;
			}
			// Returns null when no batch has this id or its stock item is not found by the join.
			return montaBateladas(queryBase).FirstOrDefault();
		}

		public BateladaDeRacao Salva(BateladaDeRacao batelada) {
			return Save(batelada);
		}

		public void Salva(IEnumerable<BateladaDeRacao> bateladas) {
			foreach(var batelada in bateladas) {
				// Batches in state DELETED are deleted; one with Id 0 was never stored, so it is skipped
				// and nothing is sent for it.
				if(batelada.State == Domain.type.State.DELETED) {
					if(batelada.Id != 0) {
						// The batch is attached only when the context is not already tracking it.
						if(db.GetTable<BateladaDeRacao>().GetOriginalEntityState(batelada) == null) {
							db.GetTable<BateladaDeRacao>().Attach(batelada);
						}
						db.GetTable<BateladaDeRacao>().DeleteOnSubmit(batelada);
					}
				} else if(batelada.Id > 0) {
					if(db.GetTable<BateladaDeRacao>().GetOriginalEntityState(batelada) == null) {
						// Passing true attaches the batch as modified, so its current values are
						// written on submit.
						db.GetTable<BateladaDeRacao>().Attach(batelada, true);
					}
				} else {
					db.GetTable<BateladaDeRacao>().InsertOnSubmit(batelada);
				}
			}

			db.SubmitChanges();
		}

		private List<BateladaDeRacao> montaBateladas(IQueryable<BateladaDeRacao> queryBase) {
			IQueryable<BateladaDeRacao> q = queryBase;
			var tItens = db.GetTable<ItemDeEstoque>();
			var query =
				from batelada in q
				join item in tItens on batelada.idItemDeEstoque equals item.Id
				select new {batelada, nomeDoItemDeEstoque = item.Nome}
				;

			var results = query.ToList();

			foreach(var row in query) {
				row.batelada.NomeDoItemDeEstoque = row.nomeDoItemDeEstoque;
			}
			return results.Select(row => row.batelada).ToList();
		}
	}
}
