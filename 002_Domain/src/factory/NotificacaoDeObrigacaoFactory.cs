/*
 * Builds obligation notice records from a scheduled obligation. The due date comes from the
 * scheduled date, and the send time is the local current time. One overload addresses the notice
 * to the e-mail on the client assignment. The other addresses it to a user's e-mail, also storing
 * that user's id and name.
 */
using System;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace Domain.factory
{
    public class NotificacaoDeObrigacaoFactory
    {
        public NotificacaoDeObrigacaoBO Cria(ObrigacaoAgendadaBO obrigacaoAgendada, ClienteObrigacao atribuicao, int numeroDoAviso)
        {
            return new NotificacaoDeObrigacaoBO
            {
                DataVencimento = obrigacaoAgendada.DataAgendada,
                DataEnvio = DateTime.Now,
                IdObrigacao = obrigacaoAgendada.IdObrigacao.Value,
                IdCliente = obrigacaoAgendada.IdCliente,
                NomeDoCliente = atribuicao.NomeDoCliente,
                NomeDaObrigacao = obrigacaoAgendada.Nome,
                NumeroDoAviso = numeroDoAviso,
                Destinatarios = atribuicao.Email,
                Observacao = obrigacaoAgendada.Observacao
            };
        }

        /// <summary>
        /// Here the client name comes from the proxy, and the recipients are the user's e-mail
        /// rather than the assignment's.
        /// </summary>
        public NotificacaoDeObrigacaoBO Cria(ObrigacaoAgendadaBO obrigacaoAgendada, ClienteFornecedorProxy cliente, Usuario usuario, int numeroDoAviso)
        {
            return new NotificacaoDeObrigacaoBO
            {
                DataVencimento = obrigacaoAgendada.DataAgendada,
                DataEnvio = DateTime.Now,
                IdObrigacao = obrigacaoAgendada.IdObrigacao.Value,
                IdCliente = obrigacaoAgendada.IdCliente,
                IdUsuario = obrigacaoAgendada.IdUsuario,
                NomeDoCliente = cliente.Nome,
                NomeDaObrigacao = obrigacaoAgendada.Nome,
                NomeDoUsuario = usuario.Nome,
                NumeroDoAviso = numeroDoAviso,
                Destinatarios = usuario.Email,
                Observacao = obrigacaoAgendada.Observacao
            };
        }
    }
}
