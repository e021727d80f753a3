/*
 * Queries the varieties of a crop on the current unit of work's context. One method lists a crop's
 * varieties, and the other checks that a name is still free within the crop.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class VariedadeDAO : GenericDAO<Variedade>
    {
        public static List<Variedade> GetAllByCultura(int idCultura)
        {
            // GetDb returns this thread's context, or null when no unit of work was opened on this
            // thread, in which case the query below throws.
            AppDataContext db = WorkingUnit.GetDb();
            var query = from variedade in db.GetTable<Variedade>()
                        where variedade.IdCultura == idCultura
                        select variedade;
            return query.ToList();
        }

        /// <summary>
        /// True when no other variety (a different Id) of the same crop already has this name.
        /// </summary>
        public static bool IsUniqueNome(Variedade variedade)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from v in db.GetTable<Variedade>()
                        where v.Nome == variedade.Nome && v.IdCultura == variedade.IdCultura && v.Id != variedade.Id
                        select v;
            return !query.Any();
        }
    }
}
