/*
 * Lists every row of the view of grain-sale balances still to deliver, read through the context
 * from WorkingUnit.GetDb().
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;

using Domain.view;
using BusinessObjects.dataContext;

namespace BusinessObjects.dao
{
    public class ViewSaldoAEntregarVendaDeGraosDAO
    {
        public List<ViewSaldoAEntregarVendaDeGraos> Lista()
        {
            var db = WorkingUnit.GetDb();

            Table<ViewSaldoAEntregarVendaDeGraos> saldos = db.GetTable<ViewSaldoAEntregarVendaDeGraos>();
            // Joining Empresas keeps only rows with an existing company; output is sorted by crop,
            // business unit and company name.
            var lsSaldos = from saldo in saldos
                           join empresa in db.Empresas on saldo.IdEmpresa equals empresa.Id
                           orderby saldo.NomeDaCultura, saldo.NomeDaUnidadeDeNegocio, saldo.NomeDaEmpresa
                           select saldo;

            return lsSaldos.ToList();
        }

    }
}
