/*
 * Computes stock balances for one location by aggregating its stock movement rows. Each group
 * gives one balance: "ENTRADA" rows add to quantity and value, all other rows subtract, and the
 * date is the group's latest movement. One query keys every item by id; the other keeps only the
 * given items, up to today, split by lot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public partial class SaldoDeEstoqueRepository : RepositoryBase, ISaldoDeEstoqueRepository
    {
        /// <summary>
        /// Every row already has this IdLocal, so each group holds one item and the IdItem
        /// dictionary keys are distinct.
        /// </summary>
        public Dictionary<int, SaldoDeEstoqueBO> ListaSaldosAtuais(int idLocal)
        {
            return ( from m in Db.GetTable<Domain.entity.MovimentoDeEstoque>() 
                    where m.IdLocal == idLocal
                     group m by new {m.IdLocal, m.IdItem}  into g
                     select new SaldoDeEstoqueBO{
                         IdLocal    = g.Key.IdLocal,
                         IdItem         = g.Key.IdItem,
                         DataReferencia = g.Max(m=>m.DataReferencia.Value),
                         Quantidade     = g.Sum(m=>m.Natureza == "ENTRADA"? m.Quantidade   : -m.Quantidade),
                         Valor          = g.Sum(m=>m.Natureza == "ENTRADA"? m.Valor        : -m.Valor)
                     }).ToDictionary(s=>s.IdItem);
        }

        public List<SaldoDeEstoqueBO> ListaSaldosAtuaisDoLocal(int idLocal, IEnumerable<int> idsItens)
        {
            // Movements dated after today are left out of the balance.
            DateTime dataReferencia = DateTime.Today;
            return ( from m in Db.GetTable<Domain.entity.MovimentoDeEstoque>() 
                    where m.IdLocal == idLocal && idsItens.Contains(m.IdItem) && m.DataReferencia <= dataReferencia
                     group m by new {m.IdLocal, m.IdItem, m.NumeroDoLote}  into g
                     select new SaldoDeEstoqueBO{
                         IdLocal    = g.Key.IdLocal,
                         IdItem         = g.Key.IdItem,
                         NumeroDoLote   = g.Key.NumeroDoLote,
                         DataReferencia = g.Max(m=>m.DataReferencia.Value),
                         Quantidade     = g.Sum(m=>m.Natureza == "ENTRADA"? m.Quantidade   : -m.Quantidade),
                         Valor          = g.Sum(m=>m.Natureza == "ENTRADA"? m.Valor        : -m.Valor)
                     }).ToList();
        }
    }
}
