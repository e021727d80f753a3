using System.Collections.Generic;
using Domain.entity;
using BusinessObjects.dao;

namespace BusinessObjects.manager
{
    /// <summary>
    /// Read-only access to the purchase-order item versions.
    /// </summary>
    public class VersaoDeItemDeOrdemDeCompraManager
    {
        /// <summary>
        /// Consulta todas as versões de itens de ordem de compra mais recentes da ordem de compra.
        /// As outras versões foram substituídas através de ordens de alteração.
        /// </summary>
        public List<VersaoDeItemDeOrdemDeCompra> Lista(int idOrdem)
        {
            // Only the latest version of each item of the order is returned; older versions were
            // replaced by change orders.
            return VersaoDeItemDeOrdemDeCompraDAO.Lista(idOrdem);
        }
    }
}
