/*
 * Completes batch destinations with data reached through their order item: the feed order id, the
 * stock item id and name, and the farm id and name, all from one query.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public partial class DestinoDeBateladaDAO
    {
        /// <summary>
        /// Inner joins with the order item, its order, the stock item and the farm: each
        /// destination gets its order, product and farm.
        /// </summary>
        private List<DestinoDeBatelada> montaDestinos(IQueryable<DestinoDeBatelada> destinos)
        {
            // Every join is inner, so a destination whose order item, order, stock item or farm
            // row is missing is left out of the result.
            var query = from destino in destinos
                        join itemDePedido in db.GetTable<ItemDePedidoDeRacao>() on destino.IdItemDePedido equals itemDePedido.Id
                        join pedido in db.GetTable<PedidoDeRacao>() on itemDePedido.IdPedidoDeRacao equals pedido.Id
                        join itemDeEstoque in db.GetTable<ItemDeEstoque>() on itemDePedido.IdItemDeEstoque equals itemDeEstoque.Id
                        join granja in db.GetTable<Granja>() on pedido.IdGranja equals granja.Id
                        select new { destino, itemDePedido, pedido, nomeDoItem = itemDeEstoque.Nome, nomeDaGranja = granja.Nome };
            var lista = new List<DestinoDeBatelada>();
            foreach (var row in query)
            {
                // The order id comes from the joined order row and the farm id from that order,
                // not from the destination's own columns.
                row.destino.IdPedidoDeRacao = row.pedido.Id;
                row.destino.IdItemDeEstoque = row.itemDePedido.IdItemDeEstoque;
                row.destino.NomeDoItemDeEstoque = row.nomeDoItem;
                row.destino.IdGranja = row.pedido.IdGranja;
                row.destino.NomeDaGranja = row.nomeDaGranja;
                lista.Add(row.destino);
            }
            return lista;
        }
    }
}
