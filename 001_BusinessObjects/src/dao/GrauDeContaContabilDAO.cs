using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class GrauDeContaContabilDAO : DAO<GrauDeContaContabil>
    {
        /// <summary>
        /// The deepest degree of the chart of accounts (the analytic one); null when no degree is
        /// registered.
        /// </summary>
        public GrauDeContaContabil ConsultaMaiorGrau()
        {
            return db.GetTable<GrauDeContaContabil>().OrderByDescending(grau => grau.Grau).FirstOrDefault();
        }

        public IEnumerable<GrauDeContaContabil> GetGrausDeContasContabeis()
        {
            return db.GetTable<GrauDeContaContabil>().OrderBy(grau => grau.Grau).ToList();
        }

        public void DeleteGrauDeContaContabil(GrauDeContaContabil grau)
        {
            attach(grau);
            db.GetTable<GrauDeContaContabil>().DeleteOnSubmit(grau);
            db.SubmitChanges();
        }
    }
}
