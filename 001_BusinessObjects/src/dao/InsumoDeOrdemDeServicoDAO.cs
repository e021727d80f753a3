using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class InsumoDeOrdemDeServicoDAO : GenericDAO<InsumoDeOrdemDeServico>
    {
        /// <summary>
        /// Context is taken once per DAO instance, so every query from this instance shares it.
        /// </summary>
        private readonly AppDataContext db = WorkingUnit.GetDb();

        public List<InsumoDeOrdemDeServico> Lista(int idOrdemDeServico)
        {
            var query = from insumo in db.GetTable<InsumoDeOrdemDeServico>()
                        where insumo.IdOrdemDeServico == idOrdemDeServico
                        select insumo;
            return join(query);

        }

        /// <summary>
        /// An empty id list matches no service order and yields an empty list.
        /// </summary>
        public List<InsumoDeOrdemDeServico> Lista(List<int> idsOrdens)
        {
            var query = from insumo in db.GetTable<InsumoDeOrdemDeServico>()
                        where idsOrdens.Contains(insumo.IdOrdemDeServico)
                        select insumo;
            return join(query);
        }
    }
}
