/*
 * Lists feed loading order items, for one order or for several, each one filled with its feed
 * order item and stock item. Both Lista overloads only filter by order id and pass the query to
 * monta. monta runs the query, calls SetTransientProperties on each row and returns the items
 * ordered by order id, then item id.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;


namespace BusinessObjects.dao
{
    public class ItemDeOrdemDeCarregamentoDeRacaoDAO: DAO<ItemDeOrdemDeCarregamentoDeRacao>
    {
        public List<ItemDeOrdemDeCarregamentoDeRacao> Lista(int idOrdem)
        {
            return monta(db.GetTable<ItemDeOrdemDeCarregamentoDeRacao>().Where(item => item.IdOrdem == idOrdem));
        }

        public List<ItemDeOrdemDeCarregamentoDeRacao> Lista(List<int> idsOrdens)
        {
            return monta(db.GetTable<ItemDeOrdemDeCarregamentoDeRacao>().Where(item => idsOrdens.Contains(item.IdOrdem)));
        }

        /// <summary>
        /// Left joins with the feed order item and its stock item give each loading item its
        /// order and product.
        /// </summary>
        private List<ItemDeOrdemDeCarregamentoDeRacao> monta(IQueryable<ItemDeOrdemDeCarregamentoDeRacao> itens)
        {
            var query = from item in itens
                        join itemDePedido in db.GetTable<ItemDePedidoDeRacao>() on item.IdItemDePedido equals itemDePedido.Id into itensDePedido
                        from itemDePedido in itensDePedido.DefaultIfEmpty()
                        join itemDeEstoque in db.GetTable<ItemDeEstoque>() on itemDePedido.IdItemDeEstoque equals itemDeEstoque.Id into itensDeEstoque
                        from itemDeEstoque in itensDeEstoque.DefaultIfEmpty()
                        orderby item.IdOrdem, item.Id
                        select new { item, itemDePedido, itemDeEstoque };
            var lista = new List<ItemDeOrdemDeCarregamentoDeRacao>();
            foreach (var row in query)
            {
                // Either argument can be null here, because both joins are left joins.
                row.item.SetTransientProperties(row.itemDePedido, row.itemDeEstoque);
                lista.Add(row.item);
            }
            return lista;
        }
    }
}
