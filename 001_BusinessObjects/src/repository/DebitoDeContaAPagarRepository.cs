/*
 * Reads the debit rows of accounts payable from a view. It reads them either straight from the
 * database or from an in-memory lookup keyed by account id. CarregaPool fills that lookup once,
 * and from then on every call answers from memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BusinessObjects.dataContext;
using Domain.dto;
using Domain.interfaces;
using Domain.view;

namespace BusinessObjects.repository
{
    public class DebitoDeContaAPagarRepository : RepositoryBase, IDebitoDeContaAPagarRepository
    {
        private ILookup<int, ViewDebitoDeContaAPagar> Pool { get; set; }

        public void CarregaPool()
        {
            // Loads the whole view at once and removes duplicate rows before grouping them by
            // account id.
            Pool = Db.GetTable<ViewDebitoDeContaAPagar>().Distinct().ToLookup(d => d.IdContaAPagar);
        }

        public List<ViewDebitoDeContaAPagar> ListaDebitosDeContasAPagar(IEnumerable<int> idsContasAPagar)
        {
            if (Pool == null)
                return Db.GetTable<ViewDebitoDeContaAPagar>().Where(d => idsContasAPagar.Contains(d.IdContaAPagar)).Distinct().ToList();
            var lista = new List<ViewDebitoDeContaAPagar>();
            // Results come out in the order of the ids given, and a repeated id adds its debits
            // again.
            foreach (var idContaAPagar in idsContasAPagar)
            {
                if (Pool.Contains(idContaAPagar))
                    lista.AddRange(Pool[idContaAPagar]);
            }
            return lista;
        }
    }
}
