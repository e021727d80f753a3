/*
 * Turns a query of obligation notifications into a sorted list of business objects, adding names
 * from three related tables. The incoming IQueryable is extended with joins and an ordering. It
 * runs against the database only at the final ToList, so any filter the caller put on it runs in
 * the same query.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class NotificacaoDeObrigacaoRepository
    {
        /// <summary>
        /// Notifications with the name and remarks of the scheduled obligation, the client and the
        /// user notified, by sending date.
        /// </summary>
        private List<NotificacaoDeObrigacaoBO> montaNotificacoes(IQueryable<NotificacaoDeObrigacao> notificacoes)
        {
            // Each join written with into and DefaultIfEmpty is a left join. A notification whose
            // scheduled obligation, client or user row is missing still appears, and the matching
            // names and Observacao are null. Sorting by Id after DataEnvio fixes the order of
            // notifications that share the same sending date.
            var query = from notificacao in notificacoes
                        join obrigacao in Db.GetTable<ObrigacaoAgendada>() on notificacao.IdObrigacao equals obrigacao.Id into obrigacoes
                        from obrigacao in obrigacoes.DefaultIfEmpty()
                        join cliente in Db.GetTable<ClienteFornecedorEntity>() on notificacao.IdCliente equals cliente.Id into clientes
                        from cliente in clientes.DefaultIfEmpty()
                        join usuario in Db.GetTable<Usuario>() on notificacao.IdUsuario equals (int?)usuario.Id into usuarios
                        from usuario in usuarios.DefaultIfEmpty()
                        orderby notificacao.DataEnvio, notificacao.Id
                        select new NotificacaoDeObrigacaoBO
                        {
                            Id = notificacao.Id,
                            DataEnvio = notificacao.DataEnvio,
                            DataVencimento = notificacao.DataVencimento,
                            IdObrigacao = notificacao.IdObrigacao,
                            IdCliente = notificacao.IdCliente,
                            IdUsuario = notificacao.IdUsuario,
                            NumeroDoAviso = notificacao.NumeroDoAviso,
                            NomeDaObrigacao = obrigacao == null ? null : obrigacao.Nome,
                            NomeDoCliente = cliente == null ? null : cliente.Nome,
                            NomeDoUsuario = usuario == null ? null : usuario.Nome,
                            Destinatarios = notificacao.Destinatarios,
                            Observacao = obrigacao == null ? null : obrigacao.Observacao
                        };

            // ToList executes the composed query. An input query with no notifications gives an
            // empty list.
            return query.ToList();
        }
    }
}
