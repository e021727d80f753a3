/*
 * Returns the accounting provisions of the given accounts payable. It uses one database query that
 * keeps only the view rows whose IdContaAPagar is in the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BusinessObjects.dataContext;
using Domain.dto;
using Domain.interfaces;
using Domain.view;

namespace BusinessObjects.repository
{
    public class ProvisaoDeContaAPagarRepository : RepositoryBase, IProvisaoDeContaAPagarRepository
    {
        public List<ViewProvisaoContabilDeContaAPagar> ListaProvisoesDosTitulos(IEnumerable<int> idsContasAPagar)
        {
            var provisoes = Db.GetTable<ViewProvisaoContabilDeContaAPagar>().Where(provisao => idsContasAPagar.Contains(provisao.IdContaAPagar));
            return provisoes.ToList();
        }
    }
}
