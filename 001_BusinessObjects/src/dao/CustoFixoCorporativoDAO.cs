/*
 * Reads the corporate fixed costs of a budget version. Get takes its context from
 * WorkingUnit.GetDb and returns the single cost of one ledger account, while GetCustos runs on a
 * context the caller passes in.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class CustoFixoCorporativoDAO : GenericDAO<CustoFixoCorporativo>
    {
        /// <summary>
        /// The corporate fixed cost of one ledger account in a version; null when there is none.
        /// </summary>
        public static CustoFixoCorporativo Get(int idVersao, int idContaContabil)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from custo in db.GetTable<CustoFixoCorporativo>()
                        where custo.IdVersao == idVersao && custo.IdContaContabil == idContaContabil
                        select custo;
            return query.FirstOrDefault();
        }

        public static IEnumerable<CustoFixoCorporativo> GetCustos(AppDataContext db, int idVersao)
        {
            var query = from custo in db.GetTable<CustoFixoCorporativo>()
                        where custo.IdVersao == idVersao
                        select custo;
            // AsEnumerable leaves the query deferred: it runs against db only when the caller
            // enumerates it, so db must still be usable then.
            return query.AsEnumerable();
        }
    }
}
