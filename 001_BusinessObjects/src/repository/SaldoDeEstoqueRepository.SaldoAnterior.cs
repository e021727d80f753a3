/*
 * Computes the stock balance of one item at one location, optionally for one lot, as it stood
 * before a reference date, by summing stock movement records into a single result.
 */
using System.Linq;
using Domain.bo;
using Domain.interfaces;

namespace BusinessObjects.repository {
    public partial class SaldoDeEstoqueRepository : RepositoryBase,ISaldoDeEstoqueRepository
    {
        /// <summary>
        /// The group key uses the blank lot argument instead of each row's lot when no lot is
        /// given, so every matching row falls into one group and FirstOrDefault returns the
        /// combined balance.
        /// </summary>
        public SaldoDeEstoqueBO ConsultaSaldoAnterior(int idLocal, int idItem, string numeroDoLote, System.DateTime dataReferencia)
        {
            // Only movements strictly before dataReferencia count. A null or empty lot number
            // matches every lot, and all lots are summed into one balance.
            var saldo = (from m in Db.GetTable<Domain.entity.MovimentoDeEstoque>()
                        where (m.IdLocal == idLocal && m.IdItem == idItem
                               && ((numeroDoLote == null || numeroDoLote.Length == 0) || string.Equals(m.NumeroDoLote, numeroDoLote))
                               && m.DataReferencia < dataReferencia)
                                group m by new {m.IdLocal, m.IdItem, NumeroDoLote = (numeroDoLote == null || numeroDoLote.Length == 0) ? numeroDoLote : m.NumeroDoLote}
                                into g
                                select new SaldoDeEstoqueBO
                                           {
                                               // DataReferencia is the latest movement date in the
                                               // group; any Natureza other than "ENTRADA"
                                               // subtracts, so ENTRADA 10 plus one other of 3 gives
                                               // 7.
                                               IdLocal = g.Key.IdLocal,
                                               IdItem = g.Key.IdItem,
                                               NumeroDoLote=g.Key.NumeroDoLote,
                                               DataReferencia = g.Max(m => m.DataReferencia.Value),
                                               Quantidade = g.Sum(m => m.Natureza == "ENTRADA" ? m.Quantidade : -m.Quantidade),
                                               Valor = g.Sum(m => m.Natureza == "ENTRADA" ? m.Valor : -m.Valor)
                                           }).FirstOrDefault();
            // No earlier movements yields a balance dated today, not dataReferencia, with
            // Quantidade and Valor left unset.
            if(saldo==null) {
                    saldo = new SaldoDeEstoqueBO {
                                      IdLocal = idLocal,
                                      IdItem = idItem,
                                      NumeroDoLote = numeroDoLote,
                                      DataReferencia = System.DateTime.Today
                                  };
            }
            // The result is never null.
            return saldo;
        }
    }
}
