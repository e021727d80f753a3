using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.service
{
    /// <summary>
    /// Keeps the sessions opened by Autentica, in memory and shared by the whole process. Every
    /// operation of the services names its session by SessionId.
    /// </summary>
    public static class SessionController
    {
        private static readonly Dictionary<string, Session> sessoes = new Dictionary<string, Session>();

        /// <summary>
        /// When each session was last used, for ActiveSessionsCount.
        /// </summary>
        private static readonly Dictionary<string, DateTime> ultimosAcessos = new Dictionary<string, DateTime>();

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Session CreateSession(string databaseName, Usuario usuario, CredenciaisDeUsuario credenciais)
        {
            var session = new Session
            {
                SessionId = Guid.NewGuid().ToString(),
                NomeDoBancoDeDados = databaseName,
                Usuario = usuario,
                EnderecoIpDoComputadorCliente = credenciais.EnderecoIpDoComputadorCliente,
                NomeDoComputadorCliente = credenciais.NomeDoComputadorCliente,
                NumeroDeLogins = 0
            };

            sessoes.Add(session.SessionId, session);
            ultimosAcessos[session.SessionId] = DateTime.Now;

            return session;
        }

        /// <summary>
        /// Null when no session has this id.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Session GetSession(string sessionId)
        {
            if (sessionId == null || !sessoes.ContainsKey(sessionId))
            {
                return null;
            }
            return sessoes[sessionId];
        }

        /// <summary>
        /// The session a user already holds on a database, or null. Database names are compared
        /// trimmed and without regard to case, as CacheProvider does.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Session GetSession(string databaseName, int idUsuario)
        {
            return sessoes.Values.FirstOrDefault(session =>
                session.Usuario.Id == idUsuario &&
                String.Equals(session.NomeDoBancoDeDados.Trim(), databaseName.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Refuses an id that names no open session; otherwise records the access.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void ValidateSession(string sessionId)
        {
            if (sessionId == null || !sessoes.ContainsKey(sessionId))
            {
                throw new Exception("Chave de sessão inválida");
            }
            ultimosAcessos[sessionId] = DateTime.Now;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void RemoveSession(Session session)
        {
            sessoes.Remove(session.SessionId);
            ultimosAcessos.Remove(session.SessionId);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void RemoveAllSessions()
        {
            sessoes.Clear();
            ultimosAcessos.Clear();
        }

        /// <summary>
        /// Counts the sessions used within the last <paramref name="corte"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static int ActiveSessionsCount(TimeSpan corte)
        {
            var limite = DateTime.Now.Subtract(corte);
            return ultimosAcessos.Values.Count(ultimoAcesso => ultimoAcesso >= limite);
        }
    }
}
