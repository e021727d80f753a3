/*
 * Reads and writes purchase-order item deliveries through the inherited Db context. One method
 * totals delivered quantity per order item. Another queues new deliveries and submits them only
 * when asked. The third deletes a supplier invoice's deliveries with raw SQL on the context's own
 * connection and transaction.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.dto;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public class EntregaDeCompraRepository : RepositoryBase, IEntregaDeCompraRepository
    {
        public List<TotalEntreguePorItemDeOrdemDeCompraDTO> ListaEntregasPorItemDeOrdem(IEnumerable<int> idsItensDeOrdens)
        {
            var query = from entrega in Db.GetTable<EntregaDeCompra>()
                        join item in Db.GetTable<ItemDeOrdemDeCompra>()
                        on entrega.IdItemDeOrdemDeCompra equals item.Id
                        select new { entrega, item };

            // An empty id set yields an empty result.
            query = query.Where(h => idsItensDeOrdens.Contains(h.entrega.IdItemDeOrdemDeCompra));

            // The ordered quantity is part of the key so it can be returned beside the sum. For
            // example, item 7 ordered 10 with deliveries of 4 and 3 gives QuantidadePedida 10 and
            // QuantidadeEntregue 7. Items with no delivery rows are absent because of the inner
            // join.
            var grupos = from h in query
                        group h.entrega by new { h.item.Id, h.item.Quantidade } into grupo
                        select new { IdItemDeOrdem = grupo.Key.Id, QuantidadePedida = grupo.Key.Quantidade, QuantidadeEntregue = grupo.Sum(e => e.Quantidade) };

            return grupos.Select(total => new TotalEntreguePorItemDeOrdemDeCompraDTO { IdItemDeOrdem = total.IdItemDeOrdem, QuantidadePedida = total.QuantidadePedida, QuantidadeEntregue = total.QuantidadeEntregue }).ToList();
        }

        public void IncluiEntregas( IEnumerable<EntregaDeCompra> entregas, bool submitChanges )
        {
            Db.GetTable<EntregaDeCompra>().InsertAllOnSubmit(entregas);

            // With false, the inserts stay pending on Db until a later SubmitChanges, so the
            // caller can batch them with other changes.
            if (submitChanges)
            {
                Db.SubmitChanges();
            }
        }

        public void ExcluiEntregasDaNota(int idNota)
        {
            var sql = Db.Connection.CreateCommand();

            // Using the context's transaction keeps this delete inside whatever transaction the
            // caller has opened on Db.
            sql.Transaction = Db.Transaction;
            
            // Deletes every delivery linked to an item of the given invoice, with idNota bound as
            // a parameter.
            sql.CommandText = "delete EntregaDeCompra from EntregaDeCompra inner join ItemDeNotaFiscalDeFornecedor on ItemDeNotaFiscalDeFornecedor.id = EntregaDeCompra.idItemDeNotaFiscalDeFornecedor and ItemDeNotaFiscalDeFornecedor.idNota = @idNota";

            sql.AddParameter("@idNota", idNota);
            
            sql.ExecuteNonQuery();
        }
    }
}
