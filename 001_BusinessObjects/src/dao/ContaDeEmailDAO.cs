/*
 * Lists, looks up, saves and deletes e-mail accounts through the data context db: Salva inserts
 * when Id is 0 and otherwise goes through attach, and Exclui uses Consulta to find the row before
 * deleting it.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ContaDeEmailDAO : DAO<ContaDeEmail>
    {
        public List<ContaDeEmail> Lista()
        {
            return db.GetTable<ContaDeEmail>().OrderBy(conta => conta.Descricao).ToList();
        }

        /// <summary>
        /// Null when no e-mail account has this id.
        /// </summary>
        public ContaDeEmail Consulta(int idConta)
        {
            return db.GetTable<ContaDeEmail>().FirstOrDefault(conta => conta.Id == idConta);
        }

        public ContaDeEmail Salva(ContaDeEmail conta)
        {
            // Id 0 marks an account not yet stored, so it is queued for insert; any other Id goes
            // through attach before the submit.
            if (conta.Id == 0)
            {
                db.GetTable<ContaDeEmail>().InsertOnSubmit(conta);
            }
            else
            {
                attach(conta);
            }
            db.SubmitChanges();
            return conta;
        }

        public void Exclui(int idConta)
        {
            var conta = Consulta(idConta);
            // An unknown id does nothing instead of raising an error.
            if (conta == null)
            {
                return;
            }
            db.GetTable<ContaDeEmail>().DeleteOnSubmit(conta);
            db.SubmitChanges();
        }
    }
}
