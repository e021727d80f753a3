/*
 * Finds stock log entries that have no recalculation date yet and summarizes them for each
 * combination of local, item and lot number. Each overload of ListaLogsNaoRecalculados runs the
 * same grouped query against the LogEstoqueEntity table exposed by the inherited Db. They differ
 * only in how they narrow the rows: all of them, one local and item, a set of locals for one item,
 * or one item across every local. Every overload materializes its result with ToList before
 * returning.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;

using Domain.entity;
using Domain.dto;

namespace BusinessObjects.repository
{
	public class LogEstoqueRepository : RepositoryBase
	{
		public List<LogEstoqueDTO> ListaLogsNaoRecalculados()
		{
			// Rows are filtered before grouping, so a group holds only entries whose DataRecalculo
			// is null. A local, item and lot with no such entries gets no DTO at all.
			var data = (from log in Db.GetTable<LogEstoqueEntity>()
			            where log.DataRecalculo == null
			            group log by new {log.IdLocal, log.IdItem, log.NumeroDoLote}
			            into logs
			            select new LogEstoqueDTO {
			            	// Each aggregate is computed on its own, so MenorId and DataInicial
			            	// can come from different rows. For example, Id 5 dated the 10th and
			            	// Id 9 dated the 3rd give MenorId 5, MaiorId 9 and DataInicial the
			            	// 3rd.
			            	IdLocal = logs.Key.IdLocal,
			            	IdItem = logs.Key.IdItem,
			            	NumeroDoLote = logs.Key.NumeroDoLote,
			            	DataInicial = logs.Min(log => log.DataReferencia),
			            	MenorId = logs.Min(log => log.Id),
			            	MaiorId = logs.Max(log => log.Id)
			            })
			           	.ToList();
			
			return data;
		}
		
		public List<LogEstoqueDTO> ListaLogsNaoRecalculados(int idLocal, int idItem)
		{
			var data = (from log in Db.GetTable<LogEstoqueEntity>()
			            where log.DataRecalculo == null
			             && log.IdLocal == idLocal
			             && log.IdItem == idItem
			            group log by new {log.IdLocal, log.IdItem, log.NumeroDoLote}
			            into logs
			            select new LogEstoqueDTO {
			            	IdLocal = logs.Key.IdLocal,
			            	IdItem = logs.Key.IdItem,
			            	NumeroDoLote = logs.Key.NumeroDoLote,
			            	DataInicial = logs.Min(log => log.DataReferencia),
			            	MenorId = logs.Min(log => log.Id),
			            	MaiorId = logs.Max(log => log.Id)
			            })
			           	.ToList();
			
			return data;
		}
		
		public List<LogEstoqueDTO> ListaLogsNaoRecalculados(IEnumerable<int> idsLocais, int idItem)
		{
			// If idsLocais is empty, no row passes the Contains test, so the result is an empty
			// list.
			var data = (from log in Db.GetTable<LogEstoqueEntity>()
			            where log.DataRecalculo == null
			             && idsLocais.Contains(log.IdLocal)
			             && log.IdItem == idItem
			            group log by new {log.IdLocal, log.IdItem, log.NumeroDoLote}
			            into logs
			            select new LogEstoqueDTO {
			            	IdLocal = logs.Key.IdLocal,
			            	IdItem = logs.Key.IdItem,
			            	NumeroDoLote = logs.Key.NumeroDoLote,
			            	DataInicial = logs.Min(log => log.DataReferencia),
			            	MenorId = logs.Min(log => log.Id),
			            	MaiorId = logs.Max(log => log.Id)
			            })
			           	.ToList();
			
			return data;
		}
		
		/// <summary>
		/// With no local filter, a lot can yield one DTO for each local where it has pending
		/// entries.
		/// </summary>
		public List<LogEstoqueDTO> ListaLogsNaoRecalculados(int idItem)
		{
			var data = (from log in Db.GetTable<LogEstoqueEntity>()
			            where log.DataRecalculo == null
			             && log.IdItem == idItem
			            group log by new {log.IdLocal, log.IdItem, log.NumeroDoLote}
			            into logs
			            select new LogEstoqueDTO {
			            	IdLocal = logs.Key.IdLocal,
			            	IdItem = logs.Key.IdItem,
			            	NumeroDoLote = logs.Key.NumeroDoLote,
			            	DataInicial = logs.Min(log => log.DataReferencia),
			            	MenorId = logs.Min(log => log.Id),
			            	MaiorId = logs.Max(log => log.Id)
			            })
			           	.ToList();
			
			return data;
		}
	}
}
