using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class GranjaDAO : DAO<Granja>
    {
        /// <summary>
        /// Lists the farms by name; the flags choose active ones, inactive ones or both.
        /// </summary>
        public static List<Granja> SelectAll(bool ativas, bool inativas)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from granja in db.GetTable<Granja>()
                        where (ativas && granja.Ativo) || (inativas && !granja.Ativo)
                        orderby granja.Nome
                        select granja;
            return query.ToList();
        }
    }
}
