/*
 * Reads balance reconciliations: one query lists them, the other finds the latest one for a
 * checking account.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.dataContext;

namespace BusinessObjects.dao
{
    public class ConciliacaoDeSaldoDAO : GenericDAO<ConciliacaoDeSaldo>
    {
        public List<ConciliacaoDeSaldo> Lista()
        {
            var db = WorkingUnit.GetDb();
            var consList = db.GetTable<ConciliacaoDeSaldo>();
            var contas = db.ContasCorrentes;

            // The inner join leaves out reconciliations whose account id matches no
            // ContasCorrentes row.
            var conciliacoes = from conciliacao in consList
                        join c in contas on conciliacao.IdContaCorrente equals c.Id
                        select conciliacao;

            return conciliacoes.ToList();
        }

        public ConciliacaoDeSaldo ConsultaUltimaConciliacao(int idContaCorrente)
        {
            var db = WorkingUnit.GetDb();
            
            // Latest means greatest Data, with ties going to the higher Id; null comes back when
            // the account has none.
            ConciliacaoDeSaldo conciliacao = db.GetTable<ConciliacaoDeSaldo>().Where(conc => conc.IdContaCorrente == idContaCorrente).OrderByDescending(conc=>conc.Data).ThenByDescending(conc=>conc.Id).FirstOrDefault();

            return conciliacao;
        }
    }
}
