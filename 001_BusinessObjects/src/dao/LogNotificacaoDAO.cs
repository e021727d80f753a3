using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class LogNotificacaoDAO : DAO<LogNotificacao>
    {
        /// <summary>
        /// The notification log, newest first.
        /// </summary>
        public List<LogNotificacao> Lista()
        {
            return db.GetTable<LogNotificacao>().OrderByDescending(log => log.DataExecucao).ThenByDescending(log => log.Id).ToList();
        }

        /// <summary>
        /// Writes one log row stamped with the current date and time.
        /// </summary>
        public void IncluiLog(string descricao)
        {
            var log = new LogNotificacao
            {
                DataExecucao = DateTime.Now,
                Descricao = descricao
            };
            db.GetTable<LogNotificacao>().InsertOnSubmit(log);
            db.SubmitChanges();
        }
    }
}
