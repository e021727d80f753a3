/*
 * Loads feed formula items, either for one formula or for a set of formulas, and fills in each
 * item's product name from the matching stock item. Both ListaItens overloads only build the
 * formula filter and hand the query to montaItens, which adds the join, the ordering by item Id
 * and the name copying.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Domain.entity;
using BusinessObjects;
using BusinessObjects.dataContext;
namespace BusinessObjects.dao
{
    public class ItemDeFormulaDeRacaoDAO: DAO<ItemDeFormulaDeRacao>
    {
        public List<ItemDeFormulaDeRacao> ListaItens(int idFormula)
        {
            var queryItens = from item in db.GetTable<ItemDeFormulaDeRacao>()
                .Where(item=> item.IdFormulaDeRacao == idFormula)
                          select item;
            return montaItens(queryItens);
        }

        public List<ItemDeFormulaDeRacao> ListaItens(IEnumerable<int> idsFormulas)
        {
            var queryItens = from item in db.GetTable<ItemDeFormulaDeRacao>()
                .Where(item => idsFormulas.Contains(item.IdFormulaDeRacao))
                             select item;

            return montaItens(queryItens);
        }

        private List<ItemDeFormulaDeRacao> montaItens(IQueryable<ItemDeFormulaDeRacao> queryBase)
        { 
            // This is an inner join, so an item whose IdProduto matches no stock item is left out
            // of the result rather than returned without a name.
            var queryResult = from item in queryBase
                              join itemDeEstoque in db.GetTable<ItemDeEstoque>() on item.IdProduto equals itemDeEstoque.Id
                              orderby item.Id
                              select new { item,  nomeDoProduto = itemDeEstoque.Nome };


            var lista = queryResult.ToList();

            // The name travels beside the item in the anonymous row, so it is copied onto the item
            // here, after ToList has run the query once.
            foreach (var row in lista)
            {
                row.item.NomeDoProduto = row.nomeDoProduto;
            }


            return  lista.Select(row=>row.item).ToList();
            
        }
    }
}
