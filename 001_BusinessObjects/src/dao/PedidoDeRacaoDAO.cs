/*
 * Loads and saves feed orders: each public static method creates a fresh PedidoDeRacaoDAO and
 * forwards to its private instance counterpart, so no state carries between calls. Saving goes
 * through the base DAO's generic Save. Loading joins the order with its farm so the farm name can
 * be filled in before the order is returned.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using Domain.entity;
using BusinessObjects.dataContext;
using System.ComponentModel;

namespace BusinessObjects.dao
{
    public partial class PedidoDeRacaoDAO : DAO<PedidoDeRacao>
    {
        public static PedidoDeRacao Save(PedidoDeRacao pedidoDeRacao)
        {
            return new PedidoDeRacaoDAO().save(pedidoDeRacao);
        }

        public static PedidoDeRacao Get(int idPedidoDeRacao)
        {
            return new PedidoDeRacaoDAO().get(idPedidoDeRacao);
        }

        public static BindingList<PedidoDeRacao> ListaPedidosComSaldoAEmbarcar()
        {
            return new PedidoDeRacaoDAO().listaPedidosComSaldoAEmbarcar();
        }


        private PedidoDeRacao save(PedidoDeRacao pedidoDeRacao)
        {
            try
            {
                return DAO<PedidoDeRacao>.Save(pedidoDeRacao);
            }
            catch (Exception)
            {

                // The rethrow with a bare throw keeps the original stack trace and does not wrap
                // the exception.
                throw;
            }
        }

        private PedidoDeRacao get(int idPedidoDeRacao)
        {
            // With an inner join, an order whose IdGranja matches no Granja row returns nothing,
            // so it is reported below as not found, just like a missing id.
            var linqPedido = from pedido in db.GetTable<PedidoDeRacao>()
                             join granja in db.GetTable<Granja>() on pedido.IdGranja equals granja.Id
                             where pedido.Id == idPedidoDeRacao
                             select new
                             {
                                 pedido = pedido,
                                 granja = granja
                             };

            var pedidoGranja = linqPedido.FirstOrDefault();

            if (pedidoGranja == null)
                throw new Exception("Pedido não encontrado!");

            // NomeDaGranja is set only on the object returned here, copied from the joined farm's
            // Nome.
            pedidoGranja.pedido.NomeDaGranja = pedidoGranja.granja.Nome;

            return pedidoGranja.pedido;
        }

    }
}
