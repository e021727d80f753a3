/*
 * Loads purchase deliveries, either for one order item or for a set of purchase orders. Each
 * method gets its own context from WorkingUnit.GetDb, builds a LINQ to SQL join from deliveries to
 * order items (and to orders), and materialises the deliveries with ToList.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using System.Linq.Expressions;
using BusinessObjects.dataContext;
using Domain.type;

namespace BusinessObjects.dao
{
    public class EntregaDeCompraDAO
    {
        public List<EntregaDeCompra> ListaEntregasDoItemDaOrdem(int idItemDeOrdemDeCompra)
        {
            var db = WorkingUnit.GetDb();
            var queryEntrega = db.GetTable<EntregaDeCompra>();
            var queryItem = db.GetTable<ItemDeOrdemDeCompra>();

            // The inner join keeps only deliveries whose item row exists. The item is projected
            // alongside the delivery and then dropped.
            var query = from entrega in queryEntrega
                        join itemDeOrdemDeCompra in queryItem
                            on entrega.IdItemDeOrdemDeCompra equals itemDeOrdemDeCompra.Id
                        where entrega.IdItemDeOrdemDeCompra == idItemDeOrdemDeCompra
                        select new { entrega, itemDeOrdemDeCompra };

            return query.Select(c => c.entrega).ToList();

        }

        /// <summary>
        /// versado considerando que só existe um item por ordem
        /// </summary>
        public List<EntregaDeCompra> ListaEntregasDasOrdens(List<int> idsOrdens)
        {
            var db = WorkingUnit.GetDb();
            
            var queryEntrega = db.GetTable<EntregaDeCompra>();
            var queryItem = db.GetTable<ItemDeOrdemDeCompra>();

            // Contains on the id list becomes an SQL IN filter on the item's order. If an order
            // has several items, the deliveries of each item are returned.
            var query = from entrega in queryEntrega
                        join itemDeOrdemDeCompra in queryItem
                            on entrega.IdItemDeOrdemDeCompra equals itemDeOrdemDeCompra.Id
                        where idsOrdens.Contains(itemDeOrdemDeCompra.IdOrdem)
                        select new {entrega, itemDeOrdemDeCompra};

            return query.Select(c=>c.entrega).ToList();

        }

        public List<EntregaDeCompra> ListaEntregasDasOrdens(IQueryable<OrdemDeCompra> ordens)
        {
            var db = WorkingUnit.GetDb();

            // The caller's order query is composed into this join, so its filters run inside the
            // same executed query. Each delivery appears once for each matching order-item pair.
            var query = from ordem in ordens
                        join itemDeOrdemDeCompra in db.GetTable<ItemDeOrdemDeCompra>()
                            on ordem.Id equals itemDeOrdemDeCompra.IdOrdem
                        join entrega in db.GetTable<EntregaDeCompra>()
                            on itemDeOrdemDeCompra.Id equals entrega.IdItemDeOrdemDeCompra
                        select entrega;

            return query.ToList();
        }

    }
}
