/*
 * Returns the distinct view rows for the given payables in one query, in which Contains becomes an
 * SQL IN list over the ids.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.interfaces;
using Domain.view;

namespace BusinessObjects.repository
{
    public class CreditoDeContaAPagarRepository : RepositoryBase, ICreditoDeContaAPagarRepository
    {
        public List<ViewCreditoDeContaAPagar> ListaCreditosDeContasAPagar(IEnumerable<int> idsContasAPagar)
        {
            return Db.GetTable<ViewCreditoDeContaAPagar>().Where(c => idsContasAPagar.Contains(c.IdContaAPagar)).Distinct().ToList();
        }
    }
}
