using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class CulturaDAO : BasicDAO<Cultura>
    {
        /// <summary>
        /// True when no other crop (a different Id) already has this name.
        /// </summary>
        public static bool IsUniqueNome(AppDataContext db, Cultura cultura)
        {
            var query = from c in db.GetTable<Cultura>()
                        where c.Nome == cultura.Nome && c.Id != cultura.Id
                        select c;
            return !query.Any();
        }
    }
}
