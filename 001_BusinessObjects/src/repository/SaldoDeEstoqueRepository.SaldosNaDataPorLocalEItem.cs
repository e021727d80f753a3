/*
 * Computes stock balances as of a reference date for the given locations and items, one balance
 * per location, item and lot. Movements dated on or before that date are summed, and the totals
 * are returned in a dictionary keyed by the same triple.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.bo;
using Domain.interfaces;
using System.Linq.Expressions;

namespace BusinessObjects.repository {
    public partial class SaldoDeEstoqueRepository : RepositoryBase, ISaldoDeEstoqueRepository {

        public Dictionary<SaldoDeEstoqueBO.ChaveLocalItem, SaldoDeEstoqueBO> ListaSaldos(IEnumerable<int> idsLocais, IEnumerable<int> idsItens, DateTime dataReferencia) {

            // The query is deferred and only runs at the ToList call below.
            var lista = from m in Db.GetTable<MovimentoDeEstoque>()
                        where idsLocais.Contains(m.IdLocal) && idsItens.Contains(m.IdItem) && m.DataReferencia <= dataReferencia
                        group m by new { m.IdLocal, m.IdItem, m.NumeroDoLote } into g
                        select new SaldoDeEstoqueBO {
                            IdLocal = g.Key.IdLocal,
                            IdItem = g.Key.IdItem,
                            NumeroDoLote = g.Key.NumeroDoLote,
                            DataReferencia = g.Max(m => m.DataReferencia.Value),
                            Quantidade = g.Sum(m => m.Natureza == "ENTRADA" ? m.Quantidade : -m.Quantidade),
                            Valor = g.Sum(m => m.Natureza == "ENTRADA" ? m.Valor : -m.Valor)
                        };

            List<SaldoDeEstoqueBO> listaResultado = lista.ToList();
            Dictionary<SaldoDeEstoqueBO.ChaveLocalItem, SaldoDeEstoqueBO> saldos = new Dictionary<SaldoDeEstoqueBO.ChaveLocalItem, SaldoDeEstoqueBO>(new SaldoDeEstoqueBO.ChaveLocalItem.EqualityComparer());

            foreach (SaldoDeEstoqueBO saldo in listaResultado) {

                SaldoDeEstoqueBO.ChaveLocalItem chave = new SaldoDeEstoqueBO.ChaveLocalItem(saldo.IdLocal, saldo.IdItem, saldo.NumeroDoLote);
                // Add throws on a repeated key, but the grouping yields one row per location, item
                // and lot triple.
                saldos.Add(chave, saldo);
            }
            return saldos;
        }
    }
}
