/*
 * Builds audit records for a completed transaction, stamped with the local DateTime.Now. They
 * carry the screen and transaction names, the client IP and computer name, and the user name. The
 * overloads differ only in the source of the client data (a Session or a CredenciaisDeUsuario) and
 * in whether an origin id and a description are set. Fields an overload does not take keep their
 * defaults.
 */
namespace Domain.factory
{
    using System;
    using Domain.bo;
    using Domain.dto;

    public class TransacaoRealizadaFactory
    {
        /// <summary>
        /// Minimal form: no origin id, no description. session.Usuario must be non-null, since its
        /// Nome is read directly. Duracao is a DateTime obtained by converting the TimeSpan's text
        /// form.
        /// </summary>
        public TransacaoRealizadaBO Cria(Session session, string nomeDaTela, string nomeDaTransacao, TimeSpan duracao)
        {
            return new TransacaoRealizadaBO
                       {
                           DataEHora = DateTime.Now,
                           Tela = nomeDaTela,
                           Transacao = nomeDaTransacao,
                           Ip = session.EnderecoIpDoComputadorCliente,
                           NomeDoComputador = session.NomeDoComputadorCliente,
                           NomeDoUsuario = session.Usuario.Nome,
                           Duracao = Convert.ToDateTime(duracao.ToString())
                       };
        }

        /// <summary>
        /// Same as the minimal form, plus a free-text description.
        /// </summary>
        public TransacaoRealizadaBO Cria(Session session, string nomeDaTela, string nomeDaTransacao, TimeSpan duracao, string descricao)
        {
            return new TransacaoRealizadaBO
            {
                DataEHora = DateTime.Now,
                Tela = nomeDaTela,
                Transacao = nomeDaTransacao,
                Ip = session.EnderecoIpDoComputadorCliente,
                NomeDoComputador = session.NomeDoComputadorCliente,
                NomeDoUsuario = session.Usuario.Nome,
                Duracao = Convert.ToDateTime(duracao.ToString()),
                Descricao = descricao
            };
        }

        /// <summary>
        /// Adds the id of the record that the transaction acted on. Note the parameter order:
        /// idOrigem comes before duracao.
        /// </summary>
        public TransacaoRealizadaBO Cria(Session session, string nomeDaTela, string nomeDaTransacao, int idOrigem, TimeSpan duracao)
        {
            return new TransacaoRealizadaBO
            {
                DataEHora = DateTime.Now,
                Tela = nomeDaTela,
                Transacao = nomeDaTransacao,
                Ip = session.EnderecoIpDoComputadorCliente,
                NomeDoComputador = session.NomeDoComputadorCliente,
                NomeDoUsuario = session.Usuario.Nome,
                IdOrigem = idOrigem,
                Duracao = Convert.ToDateTime(duracao.ToString())
            };
        }

        /// <summary>
        /// Full session form, with both origin id and description.
        /// </summary>
        public TransacaoRealizadaBO Cria(Session session, string nomeDaTela, string nomeDaTransacao, int idOrigem, TimeSpan duracao, string descricao)
        {
            return new TransacaoRealizadaBO
            {
                DataEHora = DateTime.Now,
                Tela = nomeDaTela,
                Transacao = nomeDaTransacao,
                Ip = session.EnderecoIpDoComputadorCliente,
                NomeDoComputador = session.NomeDoComputadorCliente,
                NomeDoUsuario = session.Usuario.Nome,
                IdOrigem = idOrigem,
                Duracao = Convert.ToDateTime(duracao.ToString()),
                Descricao=descricao
            };
        }

        /// <summary>
        /// For callers with credentials but no Session. The user name is taken straight from the
        /// credentials, so no Usuario object is needed. No origin id is set.
        /// </summary>
        public TransacaoRealizadaBO Cria(CredenciaisDeUsuario credenciais, string nomeDaTela, string nomeDaTransacao, TimeSpan duracao, string descricao)
        {
            return new TransacaoRealizadaBO
            {
                DataEHora = DateTime.Now,
                Tela = nomeDaTela,
                Transacao = nomeDaTransacao,
                Ip = credenciais.EnderecoIpDoComputadorCliente,
                NomeDoComputador = credenciais.NomeDoComputadorCliente,
                NomeDoUsuario = credenciais.NomeDoUsuario,
                Duracao = Convert.ToDateTime(duracao.ToString()),
                Descricao = descricao
            };
        }
    }
}
