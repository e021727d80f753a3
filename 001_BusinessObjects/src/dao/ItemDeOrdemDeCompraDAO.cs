/*
 * Reads and saves purchase order items through the data context of WorkingUnit. The listings build
 * a filtered item query and pass it to montaItens. ListaItensDeOrdensComSaldoAReceber then
 * attaches each item's deliveries. Salva queues an insert, update or delete for each item
 * according to its State and Id, submits them together, and turns one foreign key error into a
 * readable message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Domain.entity;
using Domain.view;
using BusinessObjects.dataContext;

namespace BusinessObjects.dao
{
    public partial class ItemDeOrdemDeCompraDAO: GenericDAO<ItemDeOrdemDeCompra>
    {
        public List<ItemDeOrdemDeCompra> Lista(int idOrdem)
        {
            AppDataContext db = WorkingUnit.GetDb();
            // Newest items come first, by descending Id.
            var queryItens = from item in db.GetTable<ItemDeOrdemDeCompra>()
                .Where(item => item.IdOrdem == idOrdem)
                             orderby item.Id descending
                             select item;
            return montaItens(queryItens);
        }

        public List<ItemDeOrdemDeCompra> Lista(IQueryable<OrdemDeCompra> ordens)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var queryItens = from ordem in ordens
                                     join item in db.GetTable<ItemDeOrdemDeCompra>()
                                     on ordem.Id equals item.IdOrdem
                             select item;
            return montaItens(queryItens);
        }
	
        public List<ItemDeOrdemDeCompra> ListaItensDeOrdensComSaldoAReceber(int idFornecedor, int? idItemDeEstoque)
        {
            EntregaDeCompraDAO daoEntregas = new EntregaDeCompraDAO();

            AppDataContext db = WorkingUnit.GetDb();
            // An order counts as open while any of its balance rows shows less received than
            // ordered, and Distinct keeps each order id once.
            var queryOrdens = (from saldo in db.GetTable<View_SaldoDeOrdemDeCompra>().Where(saldo => saldo.QuantidadeRecebida < saldo.QuantidadeOrdem)
                                select saldo.IdOrdem).Distinct();

            // The id list is materialized so the deliveries can be fetched in one call, while
            // queryOrdens stays a query that is reused inside the item filter below.
            List<int> idsOrdens = queryOrdens.ToList();
            var lookupEntregas = daoEntregas.ListaEntregasDasOrdens(idsOrdens).ToLookup(e=> e.IdItemDeOrdemDeCompra);

            // The composite join key fixes the order's supplier to idFornecedor while matching the
            // item to its order. A null idItemDeEstoque turns off the stock item filter.
            var queryItenst = 
                                      from item in db.GetTable<ItemDeOrdemDeCompra>()
                                      join ordem
                                      in db.OrdensDeCompra
                                      on new { IdFornecedor = idFornecedor, IdOrdem = item.IdOrdem } equals new { ordem.IdFornecedor, IdOrdem = ordem.Id }
                                      where queryOrdens.Contains(item.IdOrdem) &&
                                             (idItemDeEstoque == null || item.IdItemDeEstoque == idItemDeEstoque)
                                      select item;

            var query = from item in queryItenst
                        select item;

            List<ItemDeOrdemDeCompra> itens = montaItens(query);

            foreach (var item in itens)
            {
                // Items without deliveries get an empty list and keep whatever QuantidadeRecebida
                // montaItens gave them. For other items the received quantity is recomputed from
                // the deliveries: deliveries of 4 and 6 give 10.
                if (!lookupEntregas.Contains(item.Id))
                {
                    item.Entregas = new List<EntregaDeCompra>();
                }
                else
                {
                    item.Entregas = lookupEntregas[item.Id].ToList();
                    item.QuantidadeRecebida = item.Entregas.Sum(e => e.Quantidade);
                }
            }

            return itens;
        }

        public void Salva(List<ItemDeOrdemDeCompra> itens)
        {
            try
            {
                AppDataContext db = WorkingUnit.GetDb();

                foreach (ItemDeOrdemDeCompra item in itens)
                {
                    if (item.State == Domain.type.State.Deleted)
                    {
                        // An item with Id 0 was never stored, so there is nothing to delete. A
                        // stored item is attached first if needed so that DeleteOnSubmit can track
                        // it.
                        if (item.Id != 0)
                        {

                            if (!IsAttached(item))
                                db.GetTable<ItemDeOrdemDeCompra>().Attach(item);
                            db.GetTable<ItemDeOrdemDeCompra>().DeleteOnSubmit(item);
                        }
                        continue;
                    }
                    // Id 0 marks a new row. An existing item that is not attached is attached as
                    // modified, so its current values are written on submit.
                    if (item.Id == 0)
                        db.GetTable<ItemDeOrdemDeCompra>().InsertOnSubmit(item);
                    else
                        if (!IsAttached(item))
                            db.GetTable<ItemDeOrdemDeCompra>().Attach(item, true);

                }

                // All queued inserts, updates and deletes are sent in this single call.
                db.SubmitChanges(); 
            }
            catch (Exception e)
            {
                // The constraint name is searched in the upper-cased message, so case does not
                // matter. Any other failure is rethrown unchanged.
                if (e.Message.ToUpper().Contains("ITEMDENOTAFISCALDEFORNECEDOR_FK04"))
                    throw new Exception("Exclusão não permitida. Item já vinculado a nota fiscal de fornecedor!");
                else
                    throw;
            }
        }

    }
}
