// Stand-in for the commercial COM component CobreBemX: only the members 006_MitaLia calls.
using System.Globalization;
using System.Net;
using System.Text;

namespace CobreBemX
{
    /// <summary>The boleto as HTML: bank, linha digitável, cedente, sacado, values, texts, and the bar code in Interleaved 2 of 5.</summary>
    internal static class BoletoHtml
    {
        /// <summary>Wide (1) and narrow (0) elements of each digit in Interleaved 2 of 5.</summary>
        private static readonly string[] Padroes = { "00110", "10001", "01001", "11000", "00101", "10100", "01100", "00011", "10010", "01010" };

        private const int Estreita = 1;
        private const int Larga = 3;
        private const int Altura = 50;

        /// <summary>impresso: images from PadroesBoletoImpresso (full paths); otherwise images by name (PadroesBoletoEmail), relative to the page.</summary>
        internal static string Gera(ContaCorrenteClass conta, DocumentoCobranca documento, bool impresso)
        {
            string pastaImagens = impresso ? conta.PadroesBoleto.PadroesBoletoImpresso.CaminhoImagensCodigoBarras ?? string.Empty : string.Empty;
            string logotipo = impresso ? conta.PadroesBoleto.PadroesBoletoImpresso.ArquivoLogotipo : conta.PadroesBoleto.PadroesBoletoEmail.URLLogotipo;
            string demonstrativo = documento.PadroesBoleto.Demonstrativo ?? conta.PadroesBoleto.Demonstrativo ?? string.Empty;
            string instrucoes = documento.PadroesBoleto.InstrucoesCaixa ?? conta.PadroesBoleto.InstrucoesCaixa ?? string.Empty;
            string documentoSacado = !string.IsNullOrEmpty(documento.CNPJSacado) ? documento.CNPJSacado : documento.CPFSacado;

            var html = new StringBuilder();
            html.Append("<div class=\"boleto\">");
            html.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"2\" width=\"666\">");
            html.Append("<tr><td>");
            if (!string.IsNullOrEmpty(logotipo))
                html.Append("<img src=\"").Append(logotipo).Append("\" height=\"30\">");
            html.Append("</td><td><b>").Append(conta.Banco.Codigo).Append('-').Append(Modulo.DigitoNossoNumero(conta.Banco.Codigo)).Append("</b></td>");
            html.Append("<td colspan=\"2\" class=\"linhaDigitavel\"><b>").Append(documento.LinhaDigitavel).Append("</b></td></tr>");
            Linha(html, "Local de pagamento", "Pagável em qualquer banco até o vencimento", "Vencimento", documento.Vencimento.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
            Linha(html, "Cedente", Texto(conta.CodigoCedente), "Agência/Código do cedente", Texto(conta.CodigoAgencia) + " / " + Texto(conta.CodigoCedente));
            Linha(html, "Data do documento", documento.Emissao.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + " &nbsp; Nº do documento " + Texto(documento.NumeroDocumento)
                + " &nbsp; Espécie doc. " + Texto(documento.TipoDocumentoCobranca) + " &nbsp; Aceite " + Texto(documento.Aceite), "Nosso número", Texto(documento.NossoNumero));
            Linha(html, "Conta corrente", Texto(conta.NumeroContaCorrente), "(=) Valor do documento", (documento.ValorEmCentavos / 100m).ToString("#,##0.00", new CultureInfo("pt-BR")));
            html.Append("<tr><td colspan=\"3\"><small>Instruções</small><br>").Append(instrucoes).Append("</td><td></td></tr>");
            html.Append("<tr><td colspan=\"4\"><small>Sacado</small><br>").Append(Texto(documento.NomeSacado)).Append(" &nbsp; ").Append(Texto(documentoSacado)).Append("<br>")
                .Append(Texto(documento.EnderecoSacado)).Append(" - ").Append(Texto(documento.BairroSacado)).Append("<br>")
                .Append(Texto(documento.CepSacado)).Append(" - ").Append(Texto(documento.CidadeSacado)).Append(" - ").Append(Texto(documento.EstadoSacado)).Append("</td></tr>");
            html.Append("<tr><td colspan=\"4\"><small>Demonstrativo</small><br>").Append(demonstrativo).Append("</td></tr>");
            html.Append("<tr><td colspan=\"4\" class=\"codigoDeBarras\">");
            Barras(html, documento.CodigoDeBarras, pastaImagens);
            html.Append("</td></tr></table></div>");
            return html.ToString();
        }

        private static void Linha(StringBuilder html, string titulo1, string valor1, string titulo2, string valor2)
        {
            html.Append("<tr><td colspan=\"3\"><small>").Append(titulo1).Append("</small><br>").Append(valor1)
                .Append("</td><td><small>").Append(titulo2).Append("</small><br>").Append(valor2).Append("</td></tr>");
        }

        private static string Texto(string valor)
        {
            return WebUtility.HtmlEncode(valor ?? string.Empty);
        }

        /// <summary>Start (narrow bar, narrow space twice), digit pairs (first digit in the bars, second in the spaces), stop (wide bar, narrow space, narrow bar).</summary>
        private static void Barras(StringBuilder html, string codigo, string pastaImagens)
        {
            Barra(html, pastaImagens, true, Estreita);
            Barra(html, pastaImagens, false, Estreita);
            Barra(html, pastaImagens, true, Estreita);
            Barra(html, pastaImagens, false, Estreita);
            for (int i = 0; i + 1 < codigo.Length; i += 2)
            {
                string barras = Padroes[codigo[i] - '0'];
                string espacos = Padroes[codigo[i + 1] - '0'];
                for (int j = 0; j < 5; j++)
                {
                    Barra(html, pastaImagens, true, barras[j] == '1' ? Larga : Estreita);
                    Barra(html, pastaImagens, false, espacos[j] == '1' ? Larga : Estreita);
                }
            }
            Barra(html, pastaImagens, true, Larga);
            Barra(html, pastaImagens, false, Estreita);
            Barra(html, pastaImagens, true, Estreita);
        }

        private static void Barra(StringBuilder html, string pastaImagens, bool preta, int largura)
        {
            html.Append("<img src=\"").Append(pastaImagens).Append(preta ? "p.gif" : "b.gif")
                .Append("\" width=\"").Append(largura).Append("\" height=\"").Append(Altura).Append("\">");
        }
    }
}
