/*
 * Computes the stock balance of each item and lot at one location as of a given date by summing
 * its stock movements, and returns the balances keyed by location, item and lot.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public partial class SaldoDeEstoqueRepository : RepositoryBase, ISaldoDeEstoqueRepository
    {
        public Dictionary<SaldoDeEstoqueBO.ChaveLocalItem, SaldoDeEstoqueBO> ListaSaldos(int idLocal, System.DateTime dataReferencia)
        {
            // Only movements dated on or before the reference date count, and each
            // location/item/lot group yields one balance.
            var query = from m in Db.GetTable<MovimentoDeEstoque>()
                        where m.IdLocal == idLocal && m.DataReferencia <= dataReferencia
                        group m by new { m.IdLocal, m.IdItem, m.NumeroDoLote } into g
                        select new SaldoDeEstoqueBO
                        {
                            IdLocal = g.Key.IdLocal,
                            IdItem = g.Key.IdItem,
                            NumeroDoLote = g.Key.NumeroDoLote,
                            DataReferencia = g.Max(m => m.DataReferencia.Value),
                            Quantidade = g.Sum(m => m.Natureza == "ENTRADA" ? m.Quantidade : -m.Quantidade),
                            Valor = g.Sum(m => m.Natureza == "ENTRADA" ? m.Valor : -m.Valor)
                        };

            var result = query.ToList();

            var dictionary = new Dictionary<SaldoDeEstoqueBO.ChaveLocalItem, SaldoDeEstoqueBO>(new SaldoDeEstoqueBO.ChaveLocalItem.EqualityComparer());
            foreach(var bo in result)
            {
                var key = new SaldoDeEstoqueBO.ChaveLocalItem(bo.IdLocal, bo.IdItem, bo.NumeroDoLote);
                // Add throws if the comparer treats two keys as equal.
                dictionary.Add(key, bo);
            }
            return dictionary;
         }
    }
}
