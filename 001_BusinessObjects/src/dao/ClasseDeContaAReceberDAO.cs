using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ClasseDeContaAReceberDAO : GenericDAO<ClasseDeContaAReceber>
    {
        /// <summary>
        /// True when no other class (a different Id) already has this name.
        /// </summary>
        public static bool IsUniqueClasseDeContaAReceberNome(ClasseDeContaAReceber classeDeContaAReceber)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from classe in db.GetTable<ClasseDeContaAReceber>()
                        where classe.Nome == classeDeContaAReceber.Nome && classe.Id != classeDeContaAReceber.Id
                        select classe;
            return !query.Any();
        }
    }
}
