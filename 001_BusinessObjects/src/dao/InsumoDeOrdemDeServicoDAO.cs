/*
 * Lists service order inputs for one order or several, each passed through the private join, which
 * adds the stock item name and the unit abbreviation. The db field is taken from
 * WorkingUnit.GetDb() once, when the DAO is created, and every query here uses it.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class InsumoDeOrdemDeServicoDAO : GenericDAO<InsumoDeOrdemDeServico>
    {
        private readonly AppDataContext db = WorkingUnit.GetDb();

        public List<InsumoDeOrdemDeServico> Lista(int idOrdemDeServico)
        {
            var query = from insumo in db.GetTable<InsumoDeOrdemDeServico>()
                        where insumo.IdOrdemDeServico == idOrdemDeServico
                        select insumo;
            // join both runs the query and fills the display names, so the caller receives a
            // complete list.
            return join(query);

        }

        public List<InsumoDeOrdemDeServico> Lista(List<int> idsOrdens)
        {
            var query = from insumo in db.GetTable<InsumoDeOrdemDeServico>()
                        where idsOrdens.Contains(insumo.IdOrdemDeServico)
                        select insumo;
            return join(query);
        }

        /// <summary>
        /// Inner join with the stock item, so an input whose item is missing is left out; the
        /// unit is a left join.
        /// </summary>
        private List<InsumoDeOrdemDeServico> join(IQueryable<InsumoDeOrdemDeServico> insumos)
        {
            // The unit uses into plus DefaultIfEmpty, so an item without a unit still appears,
            // with NomeDaUnidade set to null.
            var query = from insumo in insumos
                        join item in db.GetTable<ItemDeEstoque>() on insumo.IdItemDeEstoque equals item.Id
                        join unidade in db.GetTable<UnidadeDeMedida>() on item.IdUnidade equals unidade.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        select new { insumo, nomeDoItem = item.Nome, nomeDaUnidade = unidade.Abreviatura };
            var lista = new List<InsumoDeOrdemDeServico>();
            // Enumerating runs the query once. The names are copied onto each entity before it is
            // added to the list.
            foreach (var row in query)
            {
                row.insumo.NomeDoItem = row.nomeDoItem;
                row.insumo.NomeDaUnidade = row.nomeDaUnidade;
                lista.Add(row.insumo);
            }
            return lista;
        }
    }
}
