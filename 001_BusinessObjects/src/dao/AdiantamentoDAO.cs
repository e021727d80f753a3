/*
 * Loads and deletes Adiantamento records through the LINQ to SQL context from the working unit.
 * When reading by id or by financial movement, it joins each record to its row in
 * ContasDeAdiantamento and copies that row's IdEmpresa onto the record. Because the join is an
 * inner join, an advance whose account row is missing is not returned by those lookups.
 * ConsultaBaixa reads the advances table alone, so IdEmpresa keeps whatever value the loaded
 * record has.
 */
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao {
	public class AdiantamentoDAO : BasicDAO<Adiantamento> {

		public Adiantamento Consulta(int idAdiantamento) {
			var db = dataContext.WorkingUnit.GetDb();
			var adiantamentos = 
				from adiantamento in db.GetTable<Adiantamento>()
				join conta in db.ContasDeAdiantamento on adiantamento.IdContaDeAdiantamento equals conta.Id
				select new { adiantamento, conta };
			var query =
				from item in adiantamentos
				where item.adiantamento.Id == idAdiantamento
				select new { item.adiantamento, item.conta };
			// FirstOrDefault yields null when no advance has this id or its account is missing,
			// and null is returned as is.
			var retorno = query.FirstOrDefault();
			if (retorno == null) {
				return null;
			}
			var adt = retorno.adiantamento;
			// IdEmpresa comes from the linked account, not from the advance row.
			adt.IdEmpresa = retorno.conta.IdEmpresa;
			return adt;
		}

		public Adiantamento ConsultaBaixa(string origem, int idOrigem) {
			var db = dataContext.WorkingUnit.GetDb();
			var query = 
				from adiantamento in db.GetTable<Adiantamento>()
				where 
					adiantamento.OrigemDaBaixa == origem &&
					adiantamento.IdOrigemDaBaixa == idOrigem
				select adiantamento;
			return query.FirstOrDefault();
		}

		public Adiantamento ConsultaAdiantamentoVinculadoAMovimentacaoFinanceira(int idMovimentacaoFinanceira) {
			var db = dataContext.WorkingUnit.GetDb();
			var query =
				from adiantamento in db.GetTable<Adiantamento>()
				where adiantamento.IdMovimentacaoFinanceira == idMovimentacaoFinanceira
				select adiantamento;
			// join runs the query and builds the whole list before FirstOrDefault, so every match
			// is loaded and the first is returned, or null if there is none.
			return join(query).FirstOrDefault();
		}

		public void Exclui(Adiantamento adiantamento) {
			var db = dataContext.WorkingUnit.GetDb();
			// The entity must already be tracked by this context, because DeleteOnSubmit is called
			// without Attach.
			db.GetTable<Adiantamento>().DeleteOnSubmit(adiantamento);
			db.SubmitChanges();
		}

		private System.Collections.Generic.List<Adiantamento> join(IQueryable<Adiantamento> adiantamentos) {
			var db = dataContext.WorkingUnit.GetDb();
			var lista =
				from adiantamento in adiantamentos
				join conta in db.ContasDeAdiantamento on adiantamento.IdContaDeAdiantamento equals conta.Id
				select new { adiantamento, conta };
			var list = new System.Collections.Generic.List<Adiantamento>();
			foreach (var item in lista) {
				item.adiantamento.IdEmpresa = item.conta.IdEmpresa;
				list.Add(item.adiantamento);
			}
			return list;
		}
	}
}
