/*
 * Computes the balance of one location and item at a date by summing its movements, entries
 * positive and others negative, into a single row. When nothing matches, a row with no quantity or
 * value set is built from the arguments instead.
 */
#pragma warning disable 1591

namespace BusinessObjects.repository {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Linq;
	using System.Linq.Expressions;
	using System;

	public partial class SaldoDeEstoqueRepository: RepositoryBase, Domain.interfaces.ISaldoDeEstoqueRepository {
		/// <summary>
		/// Counts movements up to and including the reference date. A null or empty lot matches
		/// every lot, and their movements are summed together. With no movements, the result
		/// echoes the request.
		/// </summary>
		public Domain.bo.SaldoDeEstoqueBO ConsultaSaldo(int idLocal, int idItem, string numeroDoLote, DateTime dataReferencia) {
			// At most one group can form, because location and item are fixed and the lot is
			// either filtered to one value or made constant in the key, so FirstOrDefault takes
			// that group.
			return (from m in Db.GetTable<Domain.entity.MovimentoDeEstoque>()
			        where
			        m.IdLocal == idLocal &&
			        m.IdItem == idItem && (numeroDoLote == null || numeroDoLote.Length == 0 || string.Equals(m.NumeroDoLote, numeroDoLote)) &&
			        m.DataReferencia <= dataReferencia
			        group m by new {
					// With a null lot, lot A entries of 10 and a lot B exit of 4 share one key and
					// give 6.
					m.IdLocal,
					m.IdItem,
					NumeroDoLote = (numeroDoLote == null || numeroDoLote.Length == 0) ? numeroDoLote : m.NumeroDoLote
				} into g select new Domain.bo.SaldoDeEstoqueBO {
					// Here the date is the latest movement found, not the requested date.
					IdLocal = g.Key.IdLocal,
					IdItem = g.Key.IdItem,
					NumeroDoLote = g.Key.NumeroDoLote,
					DataReferencia = g.Max(m => m.DataReferencia.Value),
					Quantidade = g.Sum<Domain.entity.MovimentoDeEstoque>((m =>
				                                              ((m.Natureza) == ("ENTRADA") ? (m.Quantidade) : (-(m.Quantidade))))),
					Valor = g.Sum<Domain.entity.MovimentoDeEstoque>((m =>
				                                              ((m.Natureza) == ("ENTRADA") ? (m.Valor) : (-(m.Valor)))))
				}).FirstOrDefault() ?? new Domain.bo.SaldoDeEstoqueBO { IdLocal = idLocal, IdItem = idItem, NumeroDoLote = numeroDoLote, DataReferencia = dataReferencia };
		}
	}
}
#pragma warning restore 1591
