using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.type;

namespace BusinessObjects.dao
{
    public class ItemDeNotaDeDebitoDAO : DAO<ItemDeNotaDeDebito>
    {
        public List<ItemDeNotaDeDebito> Lista(int idNota)
        {
            return join(db.GetTable<ItemDeNotaDeDebito>().Where(item => item.IdNota == idNota));
        }

        public List<ItemDeNotaDeDebito> Lista(List<int> idsNotas)
        {
            return join(db.GetTable<ItemDeNotaDeDebito>().Where(item => idsNotas.Contains(item.IdNota)));
        }

        /// <summary>
        /// The items that came from the given origin records.
        /// </summary>
        public List<ItemDeNotaDeDebito> Lista(string origem, IEnumerable<int> idsOrigens)
        {
            List<int> ids = idsOrigens.ToList();
            return join(db.GetTable<ItemDeNotaDeDebito>().Where(item => item.Origem == origem && ids.Contains(item.IdOrigem)));
        }

        /// <summary>
        /// The item that came from one origin record; null when there is none.
        /// </summary>
        public ItemDeNotaDeDebito Consulta(string origem, int idOrigem)
        {
            return join(db.GetTable<ItemDeNotaDeDebito>().Where(item => item.Origem == origem && item.IdOrigem == idOrigem)).FirstOrDefault();
        }

        /// <summary>
        /// The distinct descriptions already used on items, in alphabetical order.
        /// </summary>
        public List<string> ListaDescricoes()
        {
            var query = (from item in db.GetTable<ItemDeNotaDeDebito>()
                         where item.Descricao != null && item.Descricao != string.Empty
                         select item.Descricao).Distinct();
            return query.OrderBy(descricao => descricao).ToList();
        }

        /// <summary>
        /// Saves the items of one note in a single SubmitChanges. Summary rows are never stored;
        /// removed items are deleted, new ones get idNota and are inserted, the others are
        /// updated.
        /// </summary>
        public void Salva(IEnumerable<ItemDeNotaDeDebito> itens, int idNota)
        {
            var tabela = db.GetTable<ItemDeNotaDeDebito>();
            foreach (var item in itens)
            {
                if (item.Sumario)
                {
                    continue;
                }
                if (item.State == State.Removed)
                {
                    if (item.Id == 0)
                    {
                        continue;
                    }
                    attach(item);
                    tabela.DeleteOnSubmit(item);
                    continue;
                }
                if (item.Id == 0)
                {
                    item.IdNota = idNota;
                    tabela.InsertOnSubmit(item);
                    continue;
                }
                attach(item);
            }
            db.SubmitChanges();
        }

        /// <summary>
        /// Items are ordered by document date. IdFatura is the invoice whose item points at the
        /// item's debit note; it stays null while the note is not invoiced.
        /// </summary>
        private List<ItemDeNotaDeDebito> join(IQueryable<ItemDeNotaDeDebito> itens)
        {
            var query = from item in itens
                        join itemDeFatura in db.GetTable<ItemDeFaturaEntity>().Where(i => i.TipoDeOrigem == "NOTA DE DÉBITO") on item.IdNota equals itemDeFatura.IdOrigem into itensDeFatura
                        from itemDeFatura in itensDeFatura.DefaultIfEmpty()
                        orderby item.DataDoDocumento, item.Id
                        select new { item, idFatura = (int?)itemDeFatura.IdFatura };
            var lista = new List<ItemDeNotaDeDebito>();
            foreach (var row in query)
            {
                row.item.IdFatura = row.idFatura;
                lista.Add(row.item);
            }
            return lista;
        }
    }
}
