/*
 * Lists the services still to be invoiced from a view, either for all clients or for one. Both
 * lists pass through ordena, so they share the same order.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.view;

namespace BusinessObjects.dao
{
    public class ViewServicoAFaturarDAO
    {
        private readonly AppDataContext db = WorkingUnit.GetDb();

        public List<ViewServicoAFaturar> Lista()
        {
            return ordena(db.GetTable<ViewServicoAFaturar>()).ToList();
        }

        public List<ViewServicoAFaturar> Lista(int idCliente)
        {
            return ordena(db.GetTable<ViewServicoAFaturar>().Where(servico => servico.IdCliente == idCliente)).ToList();
        }

        /// <summary>
        /// Sorts by client name, then issue date, then document number. The ordering is added to
        /// the query itself, so it runs in SQL before ToList.
        /// </summary>
        private IQueryable<ViewServicoAFaturar> ordena(IQueryable<ViewServicoAFaturar> servicos)
        {
            return servicos.OrderBy(servico => servico.NomeDoCliente).ThenBy(servico => servico.DataDeEmissao).ThenBy(servico => servico.NumeroDoDocumento);
        }
    }
}
