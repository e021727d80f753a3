/*
 * Cash-flow filters and their items are managed through the data context from WorkingUnit.GetDb.
 * Lista joins each filter to its user, fills NomeDoUsuario and attaches the filter's sorted items.
 * Consulta reuses Lista and picks one filter by name. Salva inserts or updates the header, then
 * replaces all item rows. Exclui deletes the filter row alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.dao;
using BusinessObjects.dataContext;

namespace BusinessObjects.manager
{
    public class FiltrosDeFluxoDeCaixaManager
    {
        public List<FiltroDeFluxoDeCaixa> Lista()
        {
            AppDataContext context = WorkingUnit.GetDb();

            // This is an inner join, so a filter whose IdUsuario matches no Usuario is left out of
            // the result.
            var query = from filtro in context.GetTable<FiltroDeFluxoDeCaixa>()
                        join usuario in context.GetTable<Usuario>()
                            on filtro.IdUsuario equals usuario.Id
                        select new { filtro, usuario };

            // itens is only a query here. Each loop pass below adds a where clause and runs it
            // separately for that filter.
            var itens = from item in context.GetTable<ItemDeFiltroDeFluxoDeCaixa>()
                        select item;

            List<FiltroDeFluxoDeCaixa> result = new List<FiltroDeFluxoDeCaixa>();

            foreach (var row in query)
            {
                row.filtro.NomeDoUsuario = row.usuario.Nome;
                row.filtro.Itens = (from item in itens
                                    where item.IdFiltro == row.filtro.Id
                                    orderby item.Classe, item.IdObjeto
                                    select item).ToList();
                result.Add(row.filtro);
            }

            return result;
        }

        public FiltroDeFluxoDeCaixa Consulta(string nome)
        {
            // Consulta loads every filter with its items and then filters by name in memory.
            IEnumerable<FiltroDeFluxoDeCaixa> query = from filtro in this.Lista()
                                                      where filtro.Nome == nome
                                                      select filtro;

            // The result is null when no filter has this name. SingleOrDefault throws when more
            // than one filter shares the name.
            return query.SingleOrDefault();
        }

        public FiltroDeFluxoDeCaixa Salva(FiltroDeFluxoDeCaixa filtro)
        {
            AppDataContext context = WorkingUnit.GetDb();
            // An Id of 0 marks a new filter to insert. Any other Id is attached as modified, and
            // its existing item rows are queued for deletion.
            if (filtro.Id == 0)
            {
                context.GetTable<FiltroDeFluxoDeCaixa>().InsertOnSubmit(filtro);
            }
            else
            {
                context.GetTable<FiltroDeFluxoDeCaixa>().Attach(filtro, true);

                var itens = from i in context.GetTable<ItemDeFiltroDeFluxoDeCaixa>()
                            where i.IdFiltro == filtro.Id
                            select i;

                foreach (ItemDeFiltroDeFluxoDeCaixa i in itens)
                {
                    context.GetTable<ItemDeFiltroDeFluxoDeCaixa>().DeleteOnSubmit(i);
                }
            }
            // The first SubmitChanges writes the header and deletions before the items read
            // filtro.Id. For a new filter, items therefore take the Id only after this insert.
            context.SubmitChanges();

            // All items in filtro.Itens are inserted as new rows, so items already stored are
            // replaced rather than updated.
            foreach (ItemDeFiltroDeFluxoDeCaixa item in filtro.Itens)
            {
                item.IdFiltro = filtro.Id;
                context.GetTable<ItemDeFiltroDeFluxoDeCaixa>().InsertOnSubmit(item);
            }

            context.SubmitChanges();

            return filtro;
        }

        public void Exclui(int idFiltro)
        {
            AppDataContext context = WorkingUnit.GetDb();

            // Single throws if no filter has this Id.
            var filtro = context.GetTable<FiltroDeFluxoDeCaixa>().Cast<FiltroDeFluxoDeCaixa>()
                .Where(f => f.Id == idFiltro)
                .Single();

            // Only the filter row is deleted here; its item rows are not touched by this method.
            context.GetTable<FiltroDeFluxoDeCaixa>().DeleteOnSubmit(filtro);
            context.SubmitChanges();
        }
    }
}
