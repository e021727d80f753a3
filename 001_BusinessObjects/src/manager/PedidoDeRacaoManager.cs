/*
 * Manages PedidoDeRacao orders and their items through DAO classes. Each public static method
 * creates a fresh PedidoDeRacaoManager and forwards to the private instance method of the same
 * name, so no state is kept between calls. Saving writes the order header first and then replaces
 * all of its item rows. The listing of orders with balance joins orders and items in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.view;
using Domain.entity;
using System.ComponentModel;
using BusinessObjects.dao;
using Domain.dto;

namespace BusinessObjects.manager
{
    public class PedidoDeRacaoManager
    {
        public static List<ViewPedidoDeRacao> Lista(int idUsuario, DateTime dataInicial, DateTime dataFinal)
        {
            return new PedidoDeRacaoManager().lista(idUsuario, dataInicial, dataFinal);
        }

        public static BindingList<ItemDePedidoDeRacao> ListaItens(int idPedidoDeRacao)
        {
            return new PedidoDeRacaoManager().listaItens(idPedidoDeRacao);
        }

        public static BindingList<ItemDePedidoDeRacao> ListaItensEmAberto()
        {
            return new PedidoDeRacaoManager().listaItensEmAberto();
        }

        public static PedidoDeRacao Consulta(int idPedidoDeRacao)
        {
            return new PedidoDeRacaoManager().consulta(idPedidoDeRacao);
        }

        public static PedidoDeRacao Salva(PedidoDeRacao pedidoDeRacao)
        {
            return new PedidoDeRacaoManager().salva(pedidoDeRacao);
        }

        public static void Exclui(PedidoDeRacao pedidoDeRacao)
        {
            new PedidoDeRacaoManager().exclui(pedidoDeRacao);
        }

        public static PedidosAEmbarcarDTO ListaPedidosComSaldoAEmbarcar()
        {
            return new PedidoDeRacaoManager().listaPedidosComSaldoAEmbarcar();
        }

        #region métodos de instância

        private List<ViewPedidoDeRacao> lista(int idUsuario, DateTime dataInicial, DateTime dataFinal)
        {
            return ViewPedidoDeRacaoDAO.GetAll(idUsuario, dataInicial, dataFinal);
        }

        private BindingList<ItemDePedidoDeRacao> listaItens(int idPedidoDeRacao)
        {
            return ItemDePedidoDeRacaoDAO.ListaItensDoPedido(idPedidoDeRacao);
        }

        private BindingList<ItemDePedidoDeRacao> listaItensEmAberto()
        {
            return ItemDePedidoDeRacaoDAO.ListaItensDePedidosEmAberto();
        }

        private PedidoDeRacao consulta(int idPedidoDeRacao)
        {
            // Combines two DAO reads: the header from PedidoDeRacaoDAO.Get and its items from
            // ItemDePedidoDeRacaoDAO, which are assigned to Itens before returning.
            var ret = PedidoDeRacaoDAO.Get(idPedidoDeRacao);
            ret.Itens = ItemDePedidoDeRacaoDAO.ListaItensDoPedido(idPedidoDeRacao);
            return ret;
        }

        private PedidoDeRacao salva(PedidoDeRacao pedidoDeRacao)
        {
            // The header is saved first so that pedidoDeRacao.Id, taken from the returned object,
            // can be used to link the items below.
            pedidoDeRacao = PedidoDeRacaoDAO.Save(pedidoDeRacao);

            var itensSalvos = ItemDePedidoDeRacaoDAO.ListaItensDoPedido(pedidoDeRacao.Id);

            //Exclui todos os itens já salvos do PedidoDeRacao.
            ItemDePedidoDeRacaoDAO.Delete(itensSalvos.ToList());

            // Items are re-inserted as new rows: Id 0 marks each one as new, and IdPedidoDeRacao
            // ties it to the saved header. Summary items are also reset here but are filtered out
            // at the save.
            foreach (var item in pedidoDeRacao.Itens)
            {
                item.Id = 0;
                item.IdPedidoDeRacao = pedidoDeRacao.Id;
            }
            ItemDePedidoDeRacaoDAO.Save(pedidoDeRacao.Itens.Where(c => !c.IsSummary).ToList());

            // Returns a fresh read of the header and items instead of the object passed in, so the
            // caller sees what is now stored.
            return consulta(pedidoDeRacao.Id);
        }

        private void exclui(PedidoDeRacao pedidoDeRacao)
        {
            PedidoDeRacaoDAO.Delete(pedidoDeRacao);
        }

        private PedidosAEmbarcarDTO listaPedidosComSaldoAEmbarcar()
        {
            var ret = new PedidosAEmbarcarDTO();

            // Two queries are made, one for the orders and one for all items with balance, and the
            // results are matched per order in memory. An order with no matching item gets an
            // empty BindingList.
            ret.Pedidos = PedidoDeRacaoDAO.ListaPedidosComSaldoAEmbarcar();
            var itens = ItemDePedidoDeRacaoDAO.ListaItensDePedidoComSaldo();

            foreach (var pedido in ret.Pedidos)
            {
                pedido.Itens = new BindingList<ItemDePedidoDeRacao>(itens.Where(item => item.IdPedidoDeRacao == pedido.Id).ToList());
            }

            return ret;
        }

        #endregion
    }
}
