/*
 * Static entry points for feed order items. Each one creates a new ItemDePedidoDeRacaoDAO and
 * delegates to the matching instance listing, which returns a BindingList.
 */
using Domain.entity;
using System.ComponentModel;

namespace BusinessObjects.dao
{
    public partial class ItemDePedidoDeRacaoDAO: DAO<ItemDePedidoDeRacao>
    {
        public static BindingList<ItemDePedidoDeRacao> ListaItensDoPedido(int idPedidoDeRacao)
        {
            // Because each call uses a fresh instance, no DAO state is shared between calls.
            return new ItemDePedidoDeRacaoDAO().listaItensDoPedido(idPedidoDeRacao);
        }

        public static BindingList<ItemDePedidoDeRacao> ListaItensDePedidosEmAberto()
        {
            return new ItemDePedidoDeRacaoDAO().listaItensDePedidosEmAberto();
        }

        /* retorna o saldo de itens a serem atendidos */
        public static BindingList<ItemDePedidoDeRacao> ListaItensDePedidoComSaldo()
        {
            return new ItemDePedidoDeRacaoDAO().listaItensDePedidoComSaldo();
        }
    }
}
