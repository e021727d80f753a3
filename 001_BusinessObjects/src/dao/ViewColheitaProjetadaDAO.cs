/*
 * Lists the projected-harvest view rows for one agricultural year and one season (safra), read
 * through the context from WorkingUnit.GetDb().
 */
using System.Collections.Generic;
using System.Linq;

using Domain.view;
using System.Data.Linq;
using BusinessObjects.dataContext;

namespace BusinessObjects.dao
{
    public class ViewColheitaProjetadaDAO
    {
        public List<ViewColheitaProjetada> Lista(int idAnoAgricola, string safra)
        {
            var db = WorkingUnit.GetDb();

            Table<ViewColheitaProjetada> colheitas = db.GetTable<ViewColheitaProjetada>();
            // The join with Empresas only drops rows whose IdEmpresa matches no company, since no
            // company column is selected; rows come back sorted by crop, business unit and company
            // name.
            var lsColheitas = from colheita in colheitas
                              join empresa in db.Empresas on colheita.IdEmpresa equals empresa.Id
                              where
                                  colheita.IdAnoAgricola == idAnoAgricola &&
                                  colheita.Safra == safra
                              orderby colheita.NomeDaCultura, colheita.NomeDaUnidadeDeNegocio, colheita.NomeDaEmpresa
                              select colheita;

            return lsColheitas.ToList();
        }
    }
}
