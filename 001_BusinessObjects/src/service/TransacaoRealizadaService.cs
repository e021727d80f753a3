using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.factory;

namespace BusinessObjects.service
{
    /// <summary>
    /// Writes the audit trail (TransacaoRealizada): one record per call, stamped with the user and
    /// client of the session and with the time elapsed since the data context was opened. The
    /// record goes through the connection and transaction of the current working unit, so a
    /// rollback discards it together with the work it describes.
    /// </summary>
    public class TransacaoRealizadaService
    {
        public void Salva(string sessionId, string nomeDaTela, string nomeDaTransacao)
        {
            salva(new TransacaoRealizadaFactory().Cria(SessionController.GetSession(sessionId), nomeDaTela, nomeDaTransacao, duracao()));
        }

        public void Salva(string sessionId, string nomeDaTela, string nomeDaTransacao, int idOrigem)
        {
            salva(new TransacaoRealizadaFactory().Cria(SessionController.GetSession(sessionId), nomeDaTela, nomeDaTransacao, idOrigem, duracao()));
        }

        public void Salva(string sessionId, string nomeDaTela, string nomeDaTransacao, string descricao)
        {
            salva(new TransacaoRealizadaFactory().Cria(SessionController.GetSession(sessionId), nomeDaTela, nomeDaTransacao, duracao(), descricao));
        }

        public void Salva(string sessionId, string nomeDaTela, string nomeDaTransacao, int idOrigem, string descricao)
        {
            salva(new TransacaoRealizadaFactory().Cria(SessionController.GetSession(sessionId), nomeDaTela, nomeDaTransacao, idOrigem, duracao(), descricao));
        }

        /// <summary>
        /// One record for the whole collection; its description lists the ids.
        /// </summary>
        public void Salva(string sessionId, string nomeDaTela, string nomeDaTransacao, IEnumerable<int> idsOrigens)
        {
            Salva(sessionId, nomeDaTela, nomeDaTransacao, listaIds(idsOrigens));
        }

        /// <summary>
        /// One record for the whole collection; its description is the one given followed by the
        /// ids.
        /// </summary>
        public void Salva(string sessionId, string nomeDaTela, string nomeDaTransacao, IEnumerable<int> idsOrigens, string descricao)
        {
            Salva(sessionId, nomeDaTela, nomeDaTransacao, String.Format("{0}. {1}", descricao, listaIds(idsOrigens)));
        }

        /// <summary>
        /// One record for the whole collection, listing the ids the entities hold when it is
        /// written.
        /// </summary>
        public void Salva<T>(string sessionId, string nomeDaTela, string nomeDaTransacao, IEnumerable<T> entidades) where T : BasicEntity
        {
            Salva(sessionId, nomeDaTela, nomeDaTransacao, entidades.Select(entidade => entidade.Id));
        }

        /// <summary>
        /// For a login attempt, when there is no session yet: the user name is the one typed.
        /// </summary>
        public void Salva(CredenciaisDeUsuario credenciais, string nomeDaTela, string nomeDaTransacao, string descricao)
        {
            salva(new TransacaoRealizadaFactory().Cria(credenciais, nomeDaTela, nomeDaTransacao, duracao(), descricao));
        }

        private TimeSpan duracao()
        {
            var db = WorkingUnit.GetDb();
            return DateTime.Now.Subtract(db == null ? DateTime.Now : db.InicioDaConexao);
        }

        private string listaIds(IEnumerable<int> ids)
        {
            return String.Format("Ids: {0}", String.Join(", ", ids));
        }

        private void salva(TransacaoRealizadaBO transacao)
        {
            new TransacaoRealizadaRepository().Salva(transacao);
        }
    }
}
