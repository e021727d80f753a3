/*
 * Reads, inserts and deletes cost activation records filtered by agricultural year and crop.
 * Saving turns foreign-key errors into readable messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.repository
{
    public class AtivacaoDeCustosRepository : RepositoryBase
    {
        public List<AtivacaoDeCustos> ListaAtivacoes(int idAnoAgricola, int idCultura)
        {
            // Rows are ordered by Id so callers get a stable order. No matching rows gives an
            // empty list, not null.
            return Db.GetTable<AtivacaoDeCustos>().Where(ativacao => ativacao.IdAnoAgricola == idAnoAgricola && ativacao.IdCultura == idCultura).OrderBy(ativacao => ativacao.Id).ToList();
        }
        public void SalvaAtivacoes(IEnumerable<AtivacaoDeCustos> ativacoes)
        {
            try
            {
                // Only records with Id 0 are queued for insert. Records that already have an Id
                // are not queued here.
                foreach (AtivacaoDeCustos ativacao in ativacoes)
                    if (ativacao.Id == 0)
                        Db.GetTable<AtivacaoDeCustos>().InsertOnSubmit(ativacao);

                Db.SubmitChanges();
            }
            catch (Exception Ex)
            {
                // The message is upper-cased, so constraint fragments match regardless of case.
                // The first match wins, and any other error is rethrown unchanged with its stack.
                if (Ex.Message.ToUpper().Contains("_FK01"))
                    throw new Exception("Empresa não cadastrada!");
                else if (Ex.Message.ToUpper().Contains("_FK02"))
                    throw new Exception("Ano não cadastrado!");
                else if (Ex.Message.ToUpper().Contains("_FK03"))
                    throw new Exception("Cultura não cadastrada!");
                else
                    throw;
            }
        }
        public void ExcluiAtivacoes(IEnumerable<AtivacaoDeCustos> ativacoes)
        {
            Db.GetTable<AtivacaoDeCustos>().DeleteAllOnSubmit(ativacoes);
            Db.SubmitChanges();
        }
    }
}
