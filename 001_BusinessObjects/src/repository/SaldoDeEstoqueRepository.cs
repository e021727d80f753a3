/*
 * Computes the current stock balance of one item in one location and lot by adding up its stock
 * movements. When no movement matches, it returns an empty balance dated today.
 */
using System;
using System.Linq;
using Domain.bo;
using Domain.interfaces;
using BusinessObjects ;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class SaldoDeEstoqueRepository : RepositoryBase, ISaldoDeEstoqueRepository
    {
        public SaldoDeEstoqueBO ConsultaSaldoAtual(int idLocal, int idItem, string numeroDoLote)
        {
            // The filter fixes all three key fields, so the grouping yields at most one group.
            return (from m in Db.GetTable<MovimentoDeEstoque>()
                    where m.IdLocal == idLocal && m.IdItem == idItem && string.Equals(m.NumeroDoLote, numeroDoLote)
                    group m by new { m.IdLocal, m.IdItem, m.NumeroDoLote } into g
                    select new SaldoDeEstoqueBO
                    {
                        // Movements with Natureza "ENTRADA" add and every other kind subtracts, so
                        // an entry of 10 and an exit of 3 give 7.
                        IdLocal = g.Key.IdLocal,
                        IdItem = g.Key.IdItem,
                        NumeroDoLote = g.Key.NumeroDoLote,
                        DataReferencia = g.Max(m => m.DataReferencia.Value),
                        Quantidade = g.Sum(m => m.Natureza == "ENTRADA" ? m.Quantidade : -m.Quantidade),
                        Valor = g.Sum(m => m.Natureza == "ENTRADA" ? m.Valor : -m.Valor)
                    }).FirstOrDefault() ?? new SaldoDeEstoqueBO {IdLocal = idLocal, IdItem = idItem, NumeroDoLote = numeroDoLote, DataReferencia = DateTime.Today};
        }


    }
}
