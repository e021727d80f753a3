/*
 * Wraps a BindingList of PedidoDeRacao that callers must assign first, since nothing here creates
 * it; Add, Insert and Remove pass straight through to that list, and FindOrCreate looks up an
 * order by id, appending a new empty one when absent.
 */
using System.Linq;
using Domain.entity;

namespace Domain.dto
{
    using System.ComponentModel;

    public class PedidosAEmbarcarDTO
    {
        private BindingList<PedidoDeRacao> pedidos;

        public BindingList<PedidoDeRacao> Pedidos
        {
            get
            {
                return this.pedidos;
            }

            set
            {
                this.pedidos = value;
            }
        }

        /// <summary>
        /// Recomputed on every read with no caching or notification: two orders holding items of 3
        /// and 5, and of 2, give 10.
        /// </summary>
        public int Total
        {
            get
            {
                int total = 0;

                foreach (var p in this.pedidos)
                {
                    foreach (var item in p.Itens)
                    {
                        total += item.Quantidade;
                    }
                }
                return total;
            }
        }

        public void Add(PedidoDeRacao pedido)
        {
            this.pedidos.Add(pedido);
        }

        public void Insert(int index, PedidoDeRacao pedido)
        {
            this.pedidos.Insert(index, pedido);
        }

        public void Remove(PedidoDeRacao pedido)
        {
            this.pedidos.Remove(pedido);
        }

        public PedidoDeRacao FindOrCreate(int idPedido)
        {
            // Linear search returning the first match, so with duplicate ids any later order with
            // that id is never returned.
            var pedidoEncontrado = pedidos.Where(p => p.Id == idPedido).FirstOrDefault();
            if (pedidoEncontrado == null)
            {
                PedidoDeRacao pedido = new PedidoDeRacao();
                pedido.Id = idPedido;
                pedido.Itens = new BindingList<ItemDePedidoDeRacao>();
                pedidos.Add(pedido);
                return pedido;
            }

            return pedidoEncontrado;
        }
    }
}
