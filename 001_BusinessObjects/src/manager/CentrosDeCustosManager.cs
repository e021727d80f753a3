/*
 * Serves cost centers in three ways: a selectable list of all of them sorted by name, the subset
 * that still has balance to apportion for a company and agricultural year, and a bulk change of
 * their active flag.
 */
namespace BusinessObjects.manager
{

    #region Imports

    using System.Linq;
    using BusinessObjects.dao;
    using Domain.entity;
    using Domain.selectable;
    using System.Collections.Generic;
    using System.Data.Linq;
    using System;
    using BusinessObjects.dataContext;

    #endregion

    public class CentrosDeCustosManager
    {
        #region MÉTODOS COM USO DE VIEWS

        public SelectableList GetSelectableList()
        {
            SelectableList selectableList = new SelectableList();

            // Each cost center becomes one SelectableItem with its Id and Nome, in name order.
            var orderedCentros = new CentroDeCustoDAO().Lista().OrderBy(centro => centro.Nome);

            foreach (CentroDeCusto centroDeCusto in orderedCentros)
            {
                selectableList.Add(new SelectableItem(true, centroDeCusto.Id, centroDeCusto.Nome, null));
            }

           
            return selectableList;
        }

        public List<CentroDeCusto> ListaCentrosComSaldoARatear(int idEmpresa, int idAnoAgricola)
        {
            // Two steps: the view DAO supplies the ids, then the cost center DAO loads those
            // entities.
            var idsCentroDeCusto = new ViewRateioDAO().ListaIdsCentrosDeCustosComSaldoARatear(idEmpresa, idAnoAgricola);

            return new CentroDeCustoDAO().Lista(idsCentroDeCusto);
        }

        public void AlteraSituacao(IEnumerable<int> ids, bool ativo)
        {
            AppDataContext db = WorkingUnit.GetDb();

            // Only rows whose Id is in ids are changed. Ids absent from the table are skipped, and
            // an empty ids leaves every row as it was.
            var centros = from c in db.GetTable<CentroDeCusto>().Cast<CentroDeCusto>()
                          where ids.Contains(c.Id)
                          select c;


            foreach (var centro in centros)
            {
                centro.Ativo = ativo;
            }

            // All flag changes are saved with a single SubmitChanges.
            db.SubmitChanges();
        }

        #endregion
    }
}
