/*
 * Fills e-mail send parameters for four kinds of notice. Each method copies the same SMTP settings
 * from the e-mail account, and the account user is also the sender. Recipients come from a
 * semicolon-separated string. The two obligation notices fill placeholder templates and turn the
 * text into HTML. The exception and payment notices take their subject and body as given.
 */
namespace Domain.factory
{
    using Domain.bo;
    using Domain.dto;
    using Domain.entity;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ParametrosParaEmailFactory
    {
        public ParametrosParaEMailDTO CriaEmailDeNotificacaoDeCliente(ContaDeEmail conta, NotificacaoDeObrigacaoBO notificacao, string modeloAssunto, string modeloTexto)
        {
            ParametrosParaEMailDTO editordto = new ParametrosParaEMailDTO();
            editordto.Host = conta.ServidorSMTP;
            editordto.Porta = conta.Porta;
            editordto.NomeDoUsuario = conta.Usuario;
            editordto.Senha = conta.Senha;
            editordto.Remetente = conta.Usuario;
            // Split keeps empty entries and does not trim, so "a;b;" gives three recipients, the
            // last one empty, and any spaces around addresses stay in place.
            editordto.Destinatarios = notificacao.Destinatarios.Split(new char[] { ';' }).ToList<string>();
            editordto.Assunto = modeloAssunto;
            // Bracketed placeholders are replaced literally and are case-sensitive. The due date
            // is always written as day/month/year.
            editordto.Assunto = editordto.Assunto.Replace("[Nome do cliente]", notificacao.NomeDoCliente);
            editordto.Assunto = editordto.Assunto.Replace("[Nome da obrigação]", notificacao.NomeDaObrigacao);
            editordto.Assunto = editordto.Assunto.Replace("[Data de vencimento]", notificacao.DataVencimento.ToString("dd/MM/yyyy"));
            editordto.Assunto = editordto.Assunto.Replace("[Obervações]", notificacao.Observacao);
            editordto.Texto = modeloTexto;
            editordto.Texto = editordto.Texto.Replace("[Nome do cliente]", notificacao.NomeDoCliente);
            editordto.Texto = editordto.Texto.Replace("[Nome da obrigação]", notificacao.NomeDaObrigacao);
            editordto.Texto = editordto.Texto.Replace("[Data de vencimento]", notificacao.DataVencimento.ToString("dd/MM/yyyy"));
            editordto.Texto = editordto.Texto.Replace("[Obervações]", notificacao.Observacao);
            // Newlines are converted after the placeholders are filled, so line breaks inside the
            // substituted values also become <br/>. Because \n and \r are replaced separately, a
            // CRLF pair produces two <br/>.
            editordto.Texto = editordto.Texto.Replace(Convert.ToString('\n'), "<br/>");
            editordto.Texto = editordto.Texto.Replace(Convert.ToString('\r'), "<br/>");
            // The whole body is wrapped in one styled paragraph, which sets its font and size.
            editordto.Texto = "<p style='font-family: Calibri, Tahoma, Arial; font-size: 11pt'>" + editordto.Texto + "</p>";
            return editordto;
        }

        /// <summary>
        /// Sends one summary to a user, listing all the given obligation notices in a single table
        /// instead of one e-mail each.
        /// </summary>
        public ParametrosParaEMailDTO CriaEmailDeNotificacaoDeUsuario(ContaDeEmail conta, Usuario usuario, IEnumerable<NotificacaoDeObrigacaoBO> notificacoes, string modeloAssunto, string modeloTexto)
        {
            ParametrosParaEMailDTO editordto = new ParametrosParaEMailDTO();
            editordto.Host = conta.ServidorSMTP;
            editordto.Porta = conta.Porta;
            editordto.NomeDoUsuario = conta.Usuario;
            editordto.Senha = conta.Senha;
            editordto.Remetente = conta.Usuario;
            editordto.Destinatarios = usuario.Email.Split(new char[] { ';' }).ToList<string>();
            editordto.Assunto = modeloAssunto;
            editordto.Assunto = editordto.Assunto.Replace("[Nome do usuário]", usuario.Nome);
            // The table has a bold header row (Prazo, Obrigação, Cliente). Cells have 1px black
            // borders, and the border-collapse style makes them share edges.
            string str = string.Empty;
            str = str + "<table style='font-family: Calibri, Tahoma, Arial; font-size: 11pt; padding: 4; padding-bottom: 0; border-collapse: collapse'>";
            str = str + "<tr style='font-weight: bold'>";
            str = str + "<td style='text-align: center; border: 1px solid black'>";
            str = str + "Prazo";
            str = str + "</td>";
            str = str + "<td style='text-align: center; border: 1px solid black'>";
            str = str + "Obrigação";
            str = str + "</td>";
            str = str + "<td style='text-align: center; border: 1px solid black'>";
            str = str + "Cliente";
            str = str + "</td>";
            str = str + "</tr>";
            // One row is added per notification, in enumeration order: due date in the centre,
            // then obligation and client on the left. An empty sequence leaves a table with only
            // the header.
            using (IEnumerator<NotificacaoDeObrigacaoBO> enumerator = notificacoes.GetEnumerator())
            {
                NotificacaoDeObrigacaoBO item;
                while (enumerator.MoveNext())
                {
                    item = enumerator.Current;
                    str = str + "<tr>";
                    str = str + "<td style='text-align: center; border: 1px solid black; padding-left:4px; padding-right:4px'>";
                    str = str + item.DataVencimento.ToString("dd/MM/yyyy");
                    str = str + "</td>";
                    str = str + "<td style='text-align: left; border: 1px solid black; padding-left:4px; padding-right:4px'>";
                    str = str + item.NomeDaObrigacao;
                    str = str + "</td>";
                    str = str + "<td style='text-align: left; border: 1px solid black; padding-left:4px; padding-right:4px'>";
                    str = str + item.NomeDoCliente;
                    str = str + "</td>";
                    str = str + "</tr>";
                }
            }
            str = str + "</table>";
            editordto.Texto = modeloTexto;
            editordto.Texto = editordto.Texto.Replace("[Nome do usuário]", usuario.Nome);
            // The table replaces the "[Quadro de obrigações]" placeholder. It has no line breaks
            // of its own, so the newline conversion below leaves it unchanged.
            editordto.Texto = editordto.Texto.Replace("[Quadro de obrigações]", str);
            editordto.Texto = editordto.Texto.Replace(Convert.ToString('\n'), "<br/>");
            editordto.Texto = editordto.Texto.Replace(Convert.ToString('\r'), "<br/>");
            editordto.Texto = "<p style='font-family: Calibri, Tahoma, Arial; font-size: 11pt'>" + editordto.Texto + "</p>";
            return editordto;
        }

        /// <summary>
        /// The subject and text come straight from the notification, with no template, newline
        /// conversion or paragraph wrapping.
        /// </summary>
        public ParametrosParaEMailDTO CriaEmailDeNotificacaoDeExcecaoDORNEVO(ContaDeEmail conta, NotificacaoDeExcecaoJMKBO notificacao)
        {
            ParametrosParaEMailDTO editordto = new ParametrosParaEMailDTO();
            editordto.Host = conta.ServidorSMTP;
            editordto.Porta = conta.Porta;
            editordto.NomeDoUsuario = conta.Usuario;
            editordto.Senha = conta.Senha;
            editordto.Remetente = conta.Usuario;
            editordto.Destinatarios = notificacao.Destinatarios.Split(new char[] { ';' }).ToList<string>();
            editordto.Assunto = notificacao.Assunto;
            editordto.Texto = notificacao.Texto;
            return editordto;
        }
        public ParametrosParaEMailDTO CriaEmailDeNotificacaoDePagamento(ContaDeEmail conta, NotificacaoDePagamentoBO notificacao)
        {
            ParametrosParaEMailDTO editordto = new ParametrosParaEMailDTO();
            editordto.Host = conta.ServidorSMTP;
            editordto.Porta = conta.Porta;
            editordto.NomeDoUsuario = conta.Usuario;
            editordto.Senha = conta.Senha;
            editordto.Remetente = conta.Usuario;
            editordto.Destinatarios = notificacao.Email.Split(new char[] { ';' }).ToList<string>();
            // The subject is fixed except for the notification Id. The body is the notification's
            // text as given.
            editordto.Assunto = string.Format("Notificação de Pagamento Número {0}", notificacao.Id);
            editordto.Texto = notificacao.Texto;
            return editordto;
        }

    }
}
