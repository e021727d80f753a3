/*
 * Lists, looks up and saves obligations, and gathers the distinct type names already in use; Salva
 * inserts a row with Id 0 and otherwise passes it to attach before a single SubmitChanges.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ObrigacaoDAO : DAO<Obrigacao>
    {
        public List<Obrigacao> Lista()
        {
            return db.GetTable<Obrigacao>().OrderBy(obrigacao => obrigacao.Nome).ToList();
        }

        public Obrigacao Consulta(int idObrigacao)
        {
            // Null when no obligation has this id.
            return db.GetTable<Obrigacao>().FirstOrDefault(obrigacao => obrigacao.Id == idObrigacao);
        }

        public List<Obrigacao> ListaObrigacoesRecorrentesAtivas()
        {
            var query = from obrigacao in db.GetTable<Obrigacao>()
                        where obrigacao.Recorrente && obrigacao.Ativo
                        orderby obrigacao.Nome
                        select obrigacao;
            return query.ToList();
        }

        /// <summary>
        /// The distinct types already given to obligations, in alphabetical order.
        /// </summary>
        public List<string> ListaTipos()
        {
            var query = (from obrigacao in db.GetTable<Obrigacao>()
                         where obrigacao.Tipo != null && obrigacao.Tipo != string.Empty
                         select obrigacao.Tipo).Distinct();
            // Sorting runs after Distinct, on the reduced set.
            return query.OrderBy(tipo => tipo).ToList();
        }

        /// <summary>
        /// Id 0 means insert; any other id updates the stored row.
        /// </summary>
        public Obrigacao Salva(Obrigacao obrigacao)
        {
            if (obrigacao.Id == 0)
            {
                db.GetTable<Obrigacao>().InsertOnSubmit(obrigacao);
            }
            else
            {
                attach(obrigacao);
            }
            db.SubmitChanges();
            return obrigacao;
        }
    }
}
