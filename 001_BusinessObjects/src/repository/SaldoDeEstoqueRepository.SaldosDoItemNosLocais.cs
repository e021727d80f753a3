/*
 * Computes per-lot stock balances of one item across several locations as of a date, by summing
 * movement rows up to that date and grouping them by location, item and lot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.interfaces;
using Domain.entity;
using Domain.bo;
using System.Data.Linq.SqlClient;

namespace BusinessObjects.repository
{
    public partial class SaldoDeEstoqueRepository : RepositoryBase, ISaldoDeEstoqueRepository
    {
        /// <summary>
        /// Yields one row per location, item and lot with at least one movement on or before
        /// dataReferencia; an empty idsLocais gives an empty list.
        /// </summary>
        public List<SaldoDeEstoqueBO> ListaSaldos(IEnumerable<int> idsLocais, int idItem, DateTime dataReferencia)
        {
            return (from m in Db.GetTable<MovimentoDeEstoque>()
                    where idsLocais.Contains(m.IdLocal) &&
                          m.IdItem == idItem &&
                          m.DataReferencia <= dataReferencia
                    group m by new {m.IdLocal, m.IdItem, m.NumeroDoLote} into g
                    select new SaldoDeEstoqueBO
                    {
                        IdLocal = g.Key.IdLocal,
                        IdItem = g.Key.IdItem,
                        NumeroDoLote = g.Key.NumeroDoLote,
                        DataReferencia = g.Max(m => m.DataReferencia.Value),
                        Quantidade = g.Sum(m => m.Natureza == "ENTRADA" ? m.Quantidade : -m.Quantidade),
                        Valor = g.Sum(m => m.Natureza == "ENTRADA" ? m.Valor : -m.Valor)
                    }).
                    ToList();
        }
    }
}
