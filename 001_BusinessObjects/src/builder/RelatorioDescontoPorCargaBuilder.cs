using System.Collections.Generic;
using System.Linq;
using Domain.view;
using Domain.bo;
using Domain;
using System.Linq.Expressions;
using Domain.entity;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Classification discounts per load of one product in one crop year, in exit date order.
    /// </summary>
    public class RelatorioDescontoPorCargaBuilder : BuilderBase
    {
        public List<ViewDescontoPorCarga> MontaRelatorio(int idProduto, int idAnoAgricola)
        {
            return Db.GetTable<ViewDescontoPorCarga>()
                     .Where(d => d.IdProduto == idProduto && d.IdAnoAgricola == idAnoAgricola)
                     .OrderBy(d => d.DataDaSaida)
                     .ThenBy(d => d.IdCarga)
                     .ToList();
        }
    }
}
