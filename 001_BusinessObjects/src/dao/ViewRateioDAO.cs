using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.view;

namespace BusinessObjects.dao
{
    public class ViewRateioDAO
    {
        private readonly AppDataContext db = WorkingUnit.GetDb();

        /// <summary>
        /// Cost centres of the company and crop year whose debits are not yet matched by
        /// allocation and other credits.
        /// </summary>
        public List<int> ListaIdsCentrosDeCustosComSaldoARatear(int idEmpresa, int idAnoAgricola)
        {
            var query = from rateio in db.GetTable<ViewRateio>()
                        where rateio.IdEmpresa == idEmpresa && rateio.IdAnoAgricola == idAnoAgricola
                        group rateio by rateio.IdCentroDeCusto into centro
                        where centro.Sum(r => r.ValorDebitos - r.ValorCreditosDeRateio - r.ValorOutrosCreditos) != 0
                        select centro.Key;
            return query.ToList();
        }
    }
}
