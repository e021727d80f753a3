/*
 * Computes current stock balances for each location, item and lot from stock movement records.
 * Movements are filtered by the given location and item ids and grouped, and their quantities and
 * values are summed. The resulting rows are then indexed in a dictionary by a location-item-lot
 * key.
 */
using System.Linq;
using System.Collections.Generic;
using Domain.entity;
using Domain.bo;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public partial class SaldoDeEstoqueRepository : RepositoryBase, ISaldoDeEstoqueRepository
    {
        public Dictionary<SaldoDeEstoqueBO.ChaveLocalItem, SaldoDeEstoqueBO> ListaSaldosAtuais(IEnumerable<int> idsLocais, IEnumerable<int> idsItens)
        {
            var saldoAtual =  from m in Db.GetTable<MovimentoDeEstoque>() where idsLocais.Contains(m.IdLocal) && idsItens.Contains(m.IdItem)
                              group m by new { m.IdLocal, m.IdItem, m.NumeroDoLote } into g select new SaldoDeEstoqueBO
                                  {
                                      IdLocal = g.Key.IdLocal,
                                      IdItem = g.Key.IdItem,
                                      NumeroDoLote = g.Key.NumeroDoLote,
                                      DataReferencia = g.Max(m => m.DataReferencia.Value),
                                      Quantidade = g.Sum(m => m.Natureza == "ENTRADA" ? m.Quantidade : -m.Quantidade),
                                      Valor = g.Sum(m => m.Natureza == "ENTRADA" ? m.Valor : -m.Valor)
                              };
            // Runs the grouped query once, so the loop works on loaded rows.
            var lstSaldoAtual = saldoAtual.ToList();
            var saldos = new Dictionary<SaldoDeEstoqueBO.ChaveLocalItem, SaldoDeEstoqueBO>(new SaldoDeEstoqueBO.ChaveLocalItem.EqualityComparer());
            foreach(var s in lstSaldoAtual)
            {
                SaldoDeEstoqueBO.ChaveLocalItem chave = new SaldoDeEstoqueBO.ChaveLocalItem(s.IdLocal, s.IdItem, s.NumeroDoLote);
                // Add throws if the comparer treats two groups' keys as equal.
                saldos.Add(chave, s);
            }
            return saldos;
                             
        }

    }
}
