/*
 * Builds a notification listing exceptions found while importing service orders. It has a fixed
 * subject and an introductory paragraph. For each reading it adds an inline-styled HTML table
 * holding the reading id, its date and the client name. A bordered table follows with one row per
 * exception. Readings and exceptions appear in the order they are enumerated, and the body is
 * built by concatenating strings.
 */
using System.Collections.Generic;
using Domain.bo;

namespace Domain.factory
{
    public class NotificacaoDeExcecaoDORNEVOFactory
    {
        public NotificacaoDeExcecaoJMKBO CriaNotificacao(string destinatarios, IEnumerable<LeituraJMKBO> leituras)
        {
            var notificacao = new NotificacaoDeExcecaoJMKBO();
            notificacao.Destinatarios = destinatarios;
            notificacao.Assunto = "Gerente Global - Notificação de exceções";

            notificacao.Texto = "<p style='font-family: Calibri, Tahoma, Arial; font-size: 10pt'>O processo de importação de ordens de serviços encontrou as seguintes exceções:</p>";

            // Each reading appends a header table, an exception table and two line breaks. An
            // empty sequence leaves only the intro paragraph.
            foreach (var leitura in leituras)
            {
                var parte1EmHTML = string.Empty;
                parte1EmHTML += "<table style='font-family: Calibri, Tahoma, Arial; font-size: 10pt; border-style: none'>";
                parte1EmHTML += "<tr>";
                parte1EmHTML += "<td style='text-align: left; white-space: nowrap'>";
                parte1EmHTML += "Leitura:";
                parte1EmHTML += "</td>";
                parte1EmHTML += "<td style='text-align: left; white-space: nowrap'>";
                parte1EmHTML += leitura.Id;
                parte1EmHTML += "</td>";
                parte1EmHTML += "</tr>";
                parte1EmHTML += "<tr>";
                parte1EmHTML += "<td style='text-align: left; white-space: nowrap'>";
                parte1EmHTML += "Data:";
                parte1EmHTML += "</td>";
                parte1EmHTML += "<td style='text-align: left; white-space: nowrap'>";
                // The date is written as day/month/year with 24-hour time. The "/" is replaced by
                // the current culture's date separator.
                parte1EmHTML += leitura.DataEHora.ToString("dd/MM/yyyy HH:mm");
                parte1EmHTML += "</td>";
                parte1EmHTML += "</tr>";
                parte1EmHTML += "<tr>";
                parte1EmHTML += "<td style='text-align: left; white-space: nowrap'>";
                parte1EmHTML += "Cliente:";
                parte1EmHTML += "</td>";
                parte1EmHTML += "<td style='text-align: left; white-space: nowrap'>";
                // A reading with no client shows an empty cell instead of throwing.
                parte1EmHTML += (leitura.Cliente == null ? string.Empty : leitura.Cliente.Nome);
                parte1EmHTML += "</td>";
                parte1EmHTML += "</tr>";
                parte1EmHTML += "</table>";

                // The header row is written even when the reading has no exceptions, giving a
                // table with column titles only.
                var parte2EmHTML = string.Empty;
                parte2EmHTML += "<table style='font-family: Calibri, Tahoma, Arial; font-size: 10pt; border-collapse: collapse'>";
                parte2EmHTML += "<tr style='font-weight: bold'>";
                parte2EmHTML += "<td style='text-align: center; padding-left: 4; padding-right: 4; border: 1px solid black; background-color: Gainsboro'>";
                parte2EmHTML += "Exceção";
                parte2EmHTML += "</td>";
                parte2EmHTML += "<td style='text-align: left; padding-left: 4; padding-right: 4; border: 1px solid black; background-color: Gainsboro'>";
                parte2EmHTML += "Documento";
                parte2EmHTML += "</td>";
                parte2EmHTML += "<td style='text-align: padding-left: 4; padding-right: 4; left; border: 1px solid black; background-color: Gainsboro'>";
                parte2EmHTML += "Descrição";
                parte2EmHTML += "</td>";
                parte2EmHTML += "</tr>";
                // Excecoes must not be null, or the loop throws.
                foreach (var excecao in leitura.Excecoes)
                {
                    parte2EmHTML += "<tr>";
                    parte2EmHTML += "<td style='text-align: center; padding-left: 4; padding-right: 4; border: 1px solid black'>";
                    parte2EmHTML += excecao.Numero;
                    parte2EmHTML += "</td>";
                    parte2EmHTML += "<td style='text-align: left; padding-left: 4; padding-right: 4; border: 1px solid black; white-space: nowrap'>";
                    // The document column joins the object type and its number with a space, e.g.
                    // "OS" and 123 give "OS 123".
                    parte2EmHTML += string.Format("{0} {1}", excecao.Objeto, excecao.NumeroDoObjeto);
                    parte2EmHTML += "</td>";
                    parte2EmHTML += "<td style='text-align: left; padding-left: 4; padding-right: 4; border: 1px solid black; white-space: nowrap'>";
                    parte2EmHTML += excecao.Descricao;
                    parte2EmHTML += "</td>";
                    parte2EmHTML += "</tr>";
                }
                parte2EmHTML += "</table>";

                // Each reading's tables are appended to the text built so far, keeping the intro
                // at the top.
                notificacao.Texto = notificacao.Texto + parte1EmHTML + parte2EmHTML + "<br><br>";
            }

            return notificacao;
        }
    }
}
