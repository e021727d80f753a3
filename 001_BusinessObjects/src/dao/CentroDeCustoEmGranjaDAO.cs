/*
 * Lists a farm's cost-centre link rows, ordered by the linked centre's name. It copies the
 * centre's name and business unit id onto each link so the caller needs no second lookup. The
 * links come back as a BindingList.
 */
using System.Linq;
using Domain.entity;
using Domain.type;
using RENRAVO.Infra;
using System.ComponentModel;
using System.Collections.Generic;

namespace BusinessObjects.dao
{
    public class CentroDeCustoEmGranjaDAO : DAO<CentroDeCustoEmGranja>
    {
        public BindingList<CentroDeCustoEmGranja> Lista(int idGranja)
        {
            var centros = from centroDeCustoEmGranja in db.GetTable<CentroDeCustoEmGranja>()
                          join centroDeCusto in db.GetTable<CentroDeCusto>() on centroDeCustoEmGranja.IdCentroDeCusto equals centroDeCusto.Id
                          orderby centroDeCusto.Nome
                          where
                            centroDeCustoEmGranja.IdGranja == idGranja
                          select new
                          {
                              centroDeCusto,
                              centroDeCustoEmGranja
                          };
            // The inner join drops links whose centre row is missing. The copied name and unit id
            // are set only on the returned link objects.
            var list = new List<CentroDeCustoEmGranja>();
            foreach (var item in centros)
            {
                item.centroDeCustoEmGranja.NomeDoCentroDeCusto = item.centroDeCusto.Nome;
                item.centroDeCustoEmGranja.IdUnidadeDeNegocio = item.centroDeCusto.IdUnidade;
                list.Add(item.centroDeCustoEmGranja);
            }
            return new BindingList<CentroDeCustoEmGranja>(list);
        }
    }
}
