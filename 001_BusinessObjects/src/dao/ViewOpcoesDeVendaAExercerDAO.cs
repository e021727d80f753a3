/*
 * Returns every row of the view of sale options to exercise, with no filter or ordering, using the
 * context captured when the DAO was built.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.view;

namespace BusinessObjects.dao
{
    public class ViewOpcoesDeVendaAExercerDAO
    {
        private readonly AppDataContext db = WorkingUnit.GetDb();

        public List<ViewOpcoesDeVendaAExercer> Lista()
        {
            return db.GetTable<ViewOpcoesDeVendaAExercer>().ToList();
        }
    }
}
