using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ContaDeAdiantamentoDAO : DAO<ContaDeAdiantamento>
    {
        public List<ContaDeAdiantamento> Lista()
        {
            return join(db.GetTable<ContaDeAdiantamento>().OrderBy(conta => conta.Nome));
        }

        /// <summary>
        /// Null when no advance account has this id.
        /// </summary>
        public ContaDeAdiantamento Consulta(int id)
        {
            return join(db.GetTable<ContaDeAdiantamento>().Where(conta => conta.Id == id)).FirstOrDefault();
        }

        /// <summary>
        /// The advance account of a holder in a company; null when there is none.
        /// </summary>
        public ContaDeAdiantamento Consulta(int idEmpresa, int idTitular)
        {
            return join(db.GetTable<ContaDeAdiantamento>().Where(conta => conta.IdEmpresa == idEmpresa && conta.IdTitular == idTitular)).FirstOrDefault();
        }

        /// <summary>
        /// The holder's other accounts in the same company, leaving out the given account.
        /// </summary>
        public List<ContaDeAdiantamento> ListaOutrasContasDoMesmoTitular(int idEmpresa, int idTitular, int idConta)
        {
            var query = db.GetTable<ContaDeAdiantamento>()
                .Where(conta => conta.IdEmpresa == idEmpresa && conta.IdTitular == idTitular && conta.Id != idConta);
            return query.ToList();
        }

        public ContaDeAdiantamento Salva(ContaDeAdiantamento conta)
        {
            if (conta.Id == 0)
            {
                db.GetTable<ContaDeAdiantamento>().InsertOnSubmit(conta);
            }
            else
            {
                attach(conta);
            }
            db.SubmitChanges();
            return conta;
        }

        /// <summary>
        /// Inner joins with the company and the ledger account, as in the account list.
        /// </summary>
        private List<ContaDeAdiantamento> join(IQueryable<ContaDeAdiantamento> contas)
        {
            var query = from conta in contas
                        join empresa in db.GetTable<Empresa>() on conta.IdEmpresa equals empresa.Id
                        join contaContabil in db.GetTable<ContaContabil>() on conta.IdContaContabil equals contaContabil.Id
                        select new { conta, empresa, contaContabil };
            var lista = new List<ContaDeAdiantamento>();
            foreach (var row in query)
            {
                row.conta.NomeDaEmpresa = row.empresa.Nome;
                row.conta.CaptionDaContaContabil = String.Format("{0} - {1}", row.contaContabil.Classificacao, row.contaContabil.Nome);
                lista.Add(row.conta);
            }
            return lista;
        }
    }
}
