/*
 * Reads and saves purchase requisition items through the shared data context that
 * WorkingUnit.GetDb() returns. Each query is passed through the inherited join before being
 * returned. The queries cover items of several requisitions, items of one requisition with their
 * balances loaded, items not yet tied to an order item, and items linked to a given order. Salva
 * queues inserts, updates and deletes according to each item's State and Id, and commits them in
 * one submit.
 */
using System;
using System.Linq;
using Domain.entity;
using System.Collections.Generic;
using System.ComponentModel;
using Domain.service;
using BusinessObjects.dataContext;
using System.Linq.Expressions;

namespace BusinessObjects.dao
{
    public partial class ItemDeRequisicaoDeCompraDAO : GenericDAO<ItemDeRequisicaoDeCompra>
    {
        public List<ItemDeRequisicaoDeCompra> Lista(List<int> idsRequisicoes)
        {
            var db = WorkingUnit.GetDb();

            var consulta =
                from item in db.GetTable<ItemDeRequisicaoDeCompra>()
                where idsRequisicoes.Contains(item.IdRequisicaoDeCompra)
                select item;

            return join(consulta);
        }

        public List<ItemDeRequisicaoDeCompra> Lista(int idRequisicao)
        {
            var db = WorkingUnit.GetDb();

            var consulta =
                (from item in db.GetTable<ItemDeRequisicaoDeCompra>()
                where item.IdRequisicaoDeCompra == idRequisicao
                select item);

            var lista = join(consulta);

            // Balances are loaded on the already-joined list, and the list is then passed through
            // join again as a queryable.
            carregaSaldosDeItemDeRequisicao(lista);

            return join(lista.AsQueryable());
        }

        public List<ItemDeRequisicaoDeCompra> ListaItensEmAberto(List<int> idsRequisicoes)
        {
            var db = WorkingUnit.GetDb();

            // A null IdItemDeOrdem marks an item that no order item has taken up yet, which is
            // what makes it open.
            var consulta =
                from item in db.GetTable<ItemDeRequisicaoDeCompra>()
                where idsRequisicoes.Contains(item.IdRequisicaoDeCompra) && item.IdItemDeOrdem == null
               
                select item;

            return join(consulta);
        }

        public List<ItemDeRequisicaoDeCompra> ListaItensRelacionadosAOrdem(int idOrdem)
        {
            var db = WorkingUnit.GetDb();

            var consulta =
                (from itemDeOrdem in db.GetTable<ItemDeOrdemDeCompra>()
                join itemDeRequisicao in db.GetTable<ItemDeRequisicaoDeCompra>() on (int?)itemDeOrdem.Id equals itemDeRequisicao.IdItemDeOrdem
                where itemDeOrdem.IdOrdem == idOrdem
                select itemDeRequisicao);

            return join(consulta);
        }

        public void Salva(BindingList<ItemDeRequisicaoDeCompra> itens)
        {
            var db = WorkingUnit.GetDb();

            foreach(ItemDeRequisicaoDeCompra item in itens)
            {
                if (item.State == Domain.type.State.DELETED)
                {
                    // An item with Id 0 was never stored, so deleting it needs no database action
                    // and it is skipped.
                    if (item.Id != 0)
                    {
                        // DeleteOnSubmit works only on an entity the context tracks, so a detached
                        // item is attached first.
                        if (!ItemDeRequisicaoDeCompraDAO.IsAttached(item))
                        {
                            db.GetTable<ItemDeRequisicaoDeCompra>().Attach(item);
                        }

                        db.GetTable<ItemDeRequisicaoDeCompra>().DeleteOnSubmit(item);
                    }
                }
                else
                {
                    if (item.Id == 0)
                    {
                        db.GetTable<ItemDeRequisicaoDeCompra>().InsertOnSubmit(item);
                    }
                    else
                    {
                        if (!ItemDeRequisicaoDeCompraDAO.IsAttached(item))
                        {
                            // Attaching with true marks the item as modified, so its current
                            // values are written on submit.
                            db.GetTable<ItemDeRequisicaoDeCompra>().Attach(item, true);
                        }
                    }
                }
            }

            // All queued inserts, updates and deletes for the list are sent in this single call.
            db.SubmitChanges();
        }
    }
}
