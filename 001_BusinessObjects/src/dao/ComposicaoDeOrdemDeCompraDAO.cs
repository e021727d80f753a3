/*
 * Loads the composition rows of one purchase order by joining each composition to its order item
 * and keeping those whose item belongs to the given order id.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ComposicaoDeOrdemDeCompraDAO : GenericDAO<ComposicaoDeOrdemDeCompra>
    {
        public IEnumerable<ComposicaoDeOrdemDeCompra> GetComposicoesDeOrdensDeCompra(int idOrdem)
        {
            var db = WorkingUnit.GetDb();
            var composicoesDeOrdemDeCompra = db.GetTable<ComposicaoDeOrdemDeCompra>();
            var itensDeOrdemDeCompra = db.GetTable<ItemDeOrdemDeCompra>();

            var itensECompos = from composicao in composicoesDeOrdemDeCompra
                               join itemDeOrdem in itensDeOrdemDeCompra on composicao.IdItemDeOrdem equals itemDeOrdem.Id
                               select new { composicao, itemDeOrdem };
            // Sorting by composition id gives a stable order; an order without items yields an
            // empty list, not null.
            var composFilter = itensECompos.Where(h => h.itemDeOrdem.IdOrdem == idOrdem).OrderBy(h => h.composicao.Id);
            return composFilter.Select(h => h.composicao).ToList();
        }
    }
}
