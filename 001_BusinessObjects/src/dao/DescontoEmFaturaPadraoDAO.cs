/*
 * Reads and writes the discount rows that belong to one standard invoice, using the inherited db
 * context. Lista filters rows by IdFaturaPadrao and passes them to join, which copies the
 * accounting account's code, classification and name onto each discount. Salva walks a bound list
 * grouped by State and deletes, inserts or updates each row. Deletes are committed one at a time,
 * and the other changes are committed together at the end.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class DescontoEmFaturaPadraoDAO : DAO<DescontoEmFaturaPadrao>
    {
        public List<DescontoEmFaturaPadrao> Lista(int idGrupo)
        {
            var descontos = from desconto in db.GetTable<DescontoEmFaturaPadrao>() where desconto.IdFaturaPadrao == idGrupo select desconto;
            return join(descontos.ToList());
        }

        public void Salva(BindingList<DescontoEmFaturaPadrao> descontos, int idGrupo)
        {
            // Sorting by State groups rows of the same state together, with the highest enum value
            // handled first.
            foreach (var desconto in descontos.OrderByDescending(c => c.State))
            {
                // A row marked for deletion that was never saved (Id 0) has no table row to
                // remove, so it is skipped.
                if (desconto.State == Domain.type.State.Deletion && desconto.Id == 0)
                {
                    continue;
                }

                if (desconto.State == Domain.type.State.Deletion)
                {
                    // The row must be attached before DeleteOnSubmit so the table tracks it. Each
                    // deletion is then submitted on its own round trip.
                    db.GetTable<DescontoEmFaturaPadrao>().Attach(desconto);
                    db.GetTable<DescontoEmFaturaPadrao>().DeleteOnSubmit(desconto);
                    db.SubmitChanges();
                    continue;
                }

                if (desconto.Id == 0)
                {
                    // New rows receive the group id here, so callers need not set it. The insert
                    // is only queued and is sent by the final SubmitChanges.
                    desconto.IdFaturaPadrao = idGrupo;
                    db.GetTable<DescontoEmFaturaPadrao>().InsertOnSubmit(desconto);
                    continue;
                }

                // Every remaining row that has an Id is attached as modified, so it is written on
                // submit whether or not it changed.
                db.GetTable<DescontoEmFaturaPadrao>().Attach(desconto, true);
            }
            db.SubmitChanges();
            
        }

        /// <summary>
        /// This is an inner join with ContaContabil, so a discount whose IdContaContabil matches no
        /// account is dropped from the result. The query runs twice, once in the foreach and once
        /// in the final Select. Both passes yield the same discount objects from the input list, so
        /// the names set in the first pass are kept.
        /// </summary>
        private List<DescontoEmFaturaPadrao> join(List<DescontoEmFaturaPadrao> descontos)
        {
            var result = from desconto in descontos
                         join contaContabil in db.GetTable<ContaContabil>() on desconto.IdContaContabil equals contaContabil.Id
                         select new { desconto, contaContabil };

            foreach (var row in result)
            {
                row.desconto.CodigoReduzidoDaContaContabil = row.contaContabil.CodigoReduzido;
                row.desconto.ClassificacaoDaContaContabil = row.contaContabil.Classificacao;
                row.desconto.NomeDaContaContabil = row.contaContabil.Nome;
            }

            return result.Select(row => row.desconto).ToList();
        }
    }
}
