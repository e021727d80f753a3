/*
 * Lists ViewVendaAFaturar rows for one IdAnoAgricola and one IdCliente, read through the data
 * context from WorkingUnit.GetDb.
 */
using BusinessObjects.dataContext;
using Domain.entity;
using Domain.view;
using System.Linq;
using System.Collections.Generic;

namespace BusinessObjects.dao
{
    public class ViewVendaAFaturarDAO
    {
        /// <summary>
        /// ToList runs the query at once, so the caller gets a materialized list; when no rows
        /// match, it returns an empty list rather than null.
        /// </summary>
        public List<ViewVendaAFaturar> Lista(int idAnoAgricola, int idCliente)
        {
            AppDataContext db = WorkingUnit.GetDb();
            return
            (
                from venda in db.GetTable<ViewVendaAFaturar>()
                join empresa in db.Empresas on venda.IdEmpresa equals empresa.Id into empresas
                where venda.IdAnoAgricola == idAnoAgricola && venda.IdCliente == idCliente
                select venda
            ).ToList();
        }
    }
}
