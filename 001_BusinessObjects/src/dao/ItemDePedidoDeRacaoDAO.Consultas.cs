using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.dao
{
    public partial class ItemDePedidoDeRacaoDAO
    {
        private BindingList<ItemDePedidoDeRacao> listaItensDoPedido(int idPedidoDeRacao)
        {
            return monta(db.GetTable<ItemDePedidoDeRacao>().Where(item => item.IdPedidoDeRacao == idPedidoDeRacao));
        }

        /// <summary>
        /// Items of orders not cancelled whose ordered quantity is not yet fully scheduled for
        /// production (the view's Saldo is positive).
        /// </summary>
        private BindingList<ItemDePedidoDeRacao> listaItensDePedidosEmAberto()
        {
            var query = from item in db.GetTable<ItemDePedidoDeRacao>()
                        join pedido in db.GetTable<PedidoDeRacao>() on item.IdPedidoDeRacao equals pedido.Id
                        join view in db.GetTable<ViewItemDePedidoDeRacao>() on item.Id equals view.IdItemDePedido
                        where pedido.DataDeCancelamento == null && view.QuantidadeProgramada < view.QuantidadePedida
                        select item;
            return monta(query);
        }

        /// <summary>
        /// Items of orders not cancelled that still have a quantity to ship.
        /// </summary>
        private BindingList<ItemDePedidoDeRacao> listaItensDePedidoComSaldo()
        {
            var query = from item in db.GetTable<ItemDePedidoDeRacao>()
                        join pedido in db.GetTable<PedidoDeRacao>() on item.IdPedidoDeRacao equals pedido.Id
                        join view in db.GetTable<ViewItemDePedidoDeRacao>() on item.Id equals view.IdItemDePedido
                        where pedido.DataDeCancelamento == null && view.QuantidadeEmbarcada < view.QuantidadePedida
                        select item;
            return monta(query);
        }

        /// <summary>
        /// Left joins with the stock item, the order's farm and the order item view, whose
        /// scheduled, shipped and delivered quantities go onto each item; ordered by order and item
        /// number.
        /// </summary>
        private BindingList<ItemDePedidoDeRacao> monta(IQueryable<ItemDePedidoDeRacao> itens)
        {
            var query = from item in itens
                        join itemDeEstoque in db.GetTable<ItemDeEstoque>() on item.IdItemDeEstoque equals itemDeEstoque.Id into itensDeEstoque
                        from itemDeEstoque in itensDeEstoque.DefaultIfEmpty()
                        join pedido in db.GetTable<PedidoDeRacao>() on item.IdPedidoDeRacao equals pedido.Id into pedidos
                        from pedido in pedidos.DefaultIfEmpty()
                        join granja in db.GetTable<Granja>() on pedido.IdGranja equals granja.Id into granjas
                        from granja in granjas.DefaultIfEmpty()
                        join view in db.GetTable<ViewItemDePedidoDeRacao>() on item.Id equals view.IdItemDePedido into views
                        from view in views.DefaultIfEmpty()
                        orderby item.IdPedidoDeRacao, item.Numero
                        select new { item, itemDeEstoque, granja, view };
            var lista = new List<ItemDePedidoDeRacao>();
            foreach (var row in query)
            {
                row.item.SetTransientProperties(row.itemDeEstoque, row.granja, row.view);
                lista.Add(row.item);
            }
            return new BindingList<ItemDePedidoDeRacao>(lista);
        }
    }
}
