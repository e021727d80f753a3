/*
 * Reads and deletes fixed-asset movement rows through the LINQ table from RepositoryBase.Db. Reads
 * are filtered queries projected into business objects; deletes load the matching entities first
 * and remove them in one submit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
	public class MovimentoDeImobilizadoRepository : RepositoryBase
	{
		/// <summary>
		/// Returns the movements of one type whose item is in idsItens and whose reference date
		/// equals dataDeReferencia exactly, including the time part. An empty idsItens gives an
		/// empty list. The query only runs at ToList.
		/// </summary>
		public List<MovimentoDeImobilizadoBO> ListaMovimentos(int idTipo, DateTime dataDeReferencia, IEnumerable<int> idsItens)
		{
			IQueryable<MovimentoDeImobilizadoBO> query = Db
				.GetTable<MovimentoDeImobilizadoEntity>()
				.Where(movimento => movimento.IdTipo == idTipo &&
				                    idsItens.Contains(movimento.IdItem) &&
				                    movimento.DataDeReferencia == dataDeReferencia)
				.Select(movimento => new MovimentoDeImobilizadoBO()
				                     {
				                     	DataDeReferencia = movimento.DataDeReferencia,
				                     	DataDoMovimento = movimento.DataDoMovimento,
				                     	Id = movimento.Id,
				                     	IdItem = movimento.IdItem,
				                     	IdTipo = movimento.IdTipo,
				                     	IdUsuario = movimento.IdUsuario,
				                     	TimeStamp = movimento.TimeStamp,
				                     	Valor = movimento.Valor
				                     });

			return query.ToList();
		}

		/// <summary>
		/// Ids that match no row are ignored. An empty set deletes nothing, though SubmitChanges
		/// still runs.
		/// </summary>
		public void ExcluirMovimentos(IEnumerable<int> idsMovimentos)
		{
			var table = Db.GetTable<MovimentoDeImobilizadoEntity>();
			// The entities are loaded first because DeleteAllOnSubmit needs tracked instances
			// rather than a predicate.
			List<MovimentoDeImobilizadoEntity> movimentos = table.Where(m => idsMovimentos.Contains(m.Id)).ToList();
			table.DeleteAllOnSubmit(movimentos);
			Db.SubmitChanges();
		}
	}
}
