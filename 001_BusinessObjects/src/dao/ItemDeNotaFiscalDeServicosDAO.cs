/*
 * Reads and writes the service items of invoices by IdNota. The Lista overloads pass their
 * filtered query to montaItens to build the list. Salva inserts items with Id 0 under the given
 * invoice, passes the others to attach, and submits once. Exclui passes only non-empty lists on to
 * Delete.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using System.Data.Linq.SqlClient;

namespace BusinessObjects.dao
{
    public partial class ItemDeNotaFiscalDeServicosDAO : DAO<ItemDeNotaFiscalDeServicosEntity>
    {
        public List<ItemDeNotaFiscalDeServicosEntity> Lista(int idNota)
        {
            var itens = from item in db.GetTable<ItemDeNotaFiscalDeServicosEntity>()
                        where item.IdNota == idNota
                        select item;
            return montaItens(itens);
        }

        public List<ItemDeNotaFiscalDeServicosEntity> Lista(List<int> idsNotas)
        {
            var itens = from item in db.GetTable<ItemDeNotaFiscalDeServicosEntity>()
                        where idsNotas.Contains(item.IdNota)
                        select item;
            return montaItens(itens);
        }

        public void Salva(IEnumerable<ItemDeNotaFiscalDeServicosEntity> itens, int idNota)
        {
            foreach (var item in itens)
            {
                // Only new items take idNota here. Items that are already stored keep their own
                // IdNota.
                if (item.Id == 0)
                {
                    item.IdNota = idNota;
                    db.GetTable<ItemDeNotaFiscalDeServicosEntity>().InsertOnSubmit(item);
                    continue;
                }
                attach(item);
            }
            // Inserts and attached items are submitted together. This call still runs when the
            // list is empty.
            db.SubmitChanges();
        }

        public void Exclui(List<ItemDeNotaFiscalDeServicosEntity> itens)
        {
            // A null or empty list returns early, so Delete is never called and no database call
            // is made.
            if ((itens == null) || (!itens.Any()))
            {
                return;
            }
            Delete(itens);
        }
    }
}
