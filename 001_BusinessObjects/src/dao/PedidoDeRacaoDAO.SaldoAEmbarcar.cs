/*
 * Finds feed orders that still have something to ship, using the item view's shipped and ordered
 * quantities, and returns them in a BindingList.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.dao
{
    public partial class PedidoDeRacaoDAO
    {
        /// <summary>
        /// Orders not cancelled with at least one item still to ship, with the farm name, by
        /// issue date.
        /// </summary>
        private BindingList<PedidoDeRacao> listaPedidosComSaldoAEmbarcar()
        {
            // An order qualifies when any of its items has shipped less than was ordered; for
            // example, items at 10 of 10 and 5 of 8 qualify the order through the second item.
            var idsPedidos = from view in db.GetTable<ViewItemDePedidoDeRacao>()
                             where view.QuantidadeEmbarcada < view.QuantidadePedida
                             select view.IdPedido;

            var query = from pedido in db.GetTable<PedidoDeRacao>()
                        join granja in db.GetTable<Granja>() on pedido.IdGranja equals granja.Id into granjas
                        from granja in granjas.DefaultIfEmpty()
                        where pedido.DataDeCancelamento == null && idsPedidos.Contains(pedido.Id)
                        orderby pedido.DataDeEmissao, pedido.Id
                        select new { pedido, nomeDaGranja = granja.Nome };

            var lista = new List<PedidoDeRacao>();
            foreach (var row in query)
            {
                row.pedido.NomeDaGranja = row.nomeDaGranja;
                lista.Add(row.pedido);
            }
            return new BindingList<PedidoDeRacao>(lista);
        }
    }
}
