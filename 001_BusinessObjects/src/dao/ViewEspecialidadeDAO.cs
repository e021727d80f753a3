/*
 * Returns the Especialidade column of the specialities view, sorted, using the context that was
 * current when the DAO was built.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.view;

namespace BusinessObjects.dao
{
    public class ViewEspecialidadeDAO
    {
        /// <summary>
        /// The context is read once, at construction, so the instance keeps that context. On a
        /// thread with no unit of work open it holds null.
        /// </summary>
        private readonly AppDataContext db = WorkingUnit.GetDb();

        /// <summary>
        /// The specialities in alphabetical order.
        /// </summary>
        public List<string> Lista()
        {
            return db.GetTable<ViewEspecialidade>()
                .Select(view => view.Especialidade)
                .OrderBy(especialidade => especialidade)
                .ToList();
        }
    }
}
