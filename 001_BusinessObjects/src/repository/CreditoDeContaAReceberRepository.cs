/*
 * Serves receivable credits either straight from the database or, after CarregaPool, from an
 * in-memory lookup of the whole view. With the pool loaded, repeated calls for many receivables
 * need no further queries.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.interfaces;
using Domain.view;

namespace BusinessObjects.repository
{
    public class CreditoDeContaAReceberRepository : RepositoryBase, ICreditoDeContaAReceberRepository
    {
        private ILookup<int, ViewCreditoDeContaAReceber> Pool { get; set; }

        /// <summary>
        /// Loads the whole view once; later lookups are served from memory keyed by receivable id.
        /// </summary>
        public void CarregaPool()
        {
            Pool = Db.GetTable<ViewCreditoDeContaAReceber>().Distinct().ToLookup(c => c.IdContaAReceber);
        }

        public List<ViewCreditoDeContaAReceber> ListaCreditosDeContasAReceber(IEnumerable<int> idsContasAReceber)
        {
            // Without a pool, a single filtered query runs. With the pool, ids are read in the
            // caller's order, so a repeated id adds its credits again.
            if (Pool == null)
                return Db.GetTable<ViewCreditoDeContaAReceber>().Where(c => idsContasAReceber.Contains(c.IdContaAReceber)).Distinct().ToList();
            var lista = new List<ViewCreditoDeContaAReceber>();
            foreach (var idContaAReceber in idsContasAReceber)
            {
                if (Pool.Contains(idContaAReceber))
                    lista.AddRange(Pool[idContaAReceber]);
            }
            return lista;
        }
    }
}
