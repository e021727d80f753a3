using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ClasseDeContaAPagarDAO : GenericDAO<ClasseDeContaAPagar>
    {
        /// <summary>
        /// True when no other class (a different Id) already has this name.
        /// </summary>
        public static bool IsUniqueClasseDeContaAPagarNome(ClasseDeContaAPagar classeDeContaAPagar)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from classe in db.GetTable<ClasseDeContaAPagar>()
                        where classe.Nome == classeDeContaAPagar.Nome && classe.Id != classeDeContaAPagar.Id
                        select classe;
            return !query.Any();
        }
    }
}
