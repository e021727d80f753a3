// Stand-in for the commercial COM component CobreBemX: only the members 006_MitaLia calls.
using System;
using System.Linq;
using System.Text;

namespace CobreBemX
{
    /// <summary>The rules of one bank: its code, the length of its nosso número (at most 11) and its masks ('0' = a digit).</summary>
    internal class Banco
    {
        private static readonly Banco[] Bancos =
        {
            new Banco("001", "BANCO DO BRASIL", 10, "0000000000", "0000-0", "00000000-0", "0000000"),
            new Banco("237", "BRADESCO", 11, "00000000000", "0000-0", "0000000-0", "0000000"),
            new Banco("341", "ITAU", 8, "00000000", "0000", "00000-0", "00000")
        };

        /// <summary>The rules used while no licence names a known bank: no masks.</summary>
        private static readonly Banco SemBanco = new Banco("000", "", 11, null, null, null, null);

        internal string Codigo { get; private set; }
        internal string Nome { get; private set; }
        internal int TamanhoNossoNumero { get; private set; }
        internal string MascaraNossoNumero { get; private set; }
        internal string MascaraCodigoAgencia { get; private set; }
        internal string MascaraContaCorrente { get; private set; }
        internal string MascaraCodigoCedente { get; private set; }

        private Banco(string codigo, string nome, int tamanhoNossoNumero, string mascaraNossoNumero, string mascaraCodigoAgencia, string mascaraContaCorrente, string mascaraCodigoCedente)
        {
            Codigo = codigo;
            Nome = nome;
            TamanhoNossoNumero = tamanhoNossoNumero;
            MascaraNossoNumero = mascaraNossoNumero;
            MascaraCodigoAgencia = mascaraCodigoAgencia;
            MascaraContaCorrente = mascaraContaCorrente;
            MascaraCodigoCedente = mascaraCodigoCedente;
        }

        /// <summary>The bank the licence text names in a line "Banco=NNN"; without one, the rules without masks.</summary>
        internal static Banco Identifica(string licencaTexto)
        {
            foreach (string linha in (licencaTexto ?? string.Empty).Split('\n'))
            {
                string[] partes = linha.Split(new[] { '=' }, 2);
                if (partes.Length == 2 && partes[0].Trim().Equals("Banco", StringComparison.OrdinalIgnoreCase))
                {
                    string codigo = partes[1].Trim();
                    return Bancos.FirstOrDefault(b => b.Codigo == codigo) ?? SemBanco;
                }
            }
            return SemBanco;
        }

        /// <summary>The nosso número as the component gives it back and reads it in retorno files: "number-digit".</summary>
        internal static string NossoNumeroCompleto(string nossoNumero, string digito)
        {
            return nossoNumero + "-" + digito;
        }
    }

    /// <summary>Check digits, bar code and linha digitável as FEBRABAN sets them for boletos.</summary>
    internal static class Modulo
    {
        private static readonly DateTime DataBaseDoFator = new DateTime(1997, 10, 7);

        /// <summary>Modulo 11, weights 2 to 9 from the right; a result of 10 or 11 gives 0.</summary>
        internal static string DigitoNossoNumero(string numero)
        {
            int digito = 11 - Soma11(numero) % 11;
            return (digito >= 10 ? 0 : digito).ToString();
        }

        /// <summary>Bar code check digit: modulo 11, weights 2 to 9; 0, 10 and 11 give 1.</summary>
        internal static int DigitoCodigoDeBarras(string numero)
        {
            int digito = 11 - Soma11(numero) % 11;
            return digito == 0 || digito >= 10 ? 1 : digito;
        }

        private static int Soma11(string numero)
        {
            int soma = 0, peso = 2;
            for (int i = numero.Length - 1; i >= 0; i--)
            {
                soma += (numero[i] - '0') * peso;
                peso = peso == 9 ? 2 : peso + 1;
            }
            return soma;
        }

        /// <summary>Modulo 10, weights 2 and 1 from the right, summing the digits of each product.</summary>
        internal static int Digito10(string numero)
        {
            int soma = 0, peso = 2;
            for (int i = numero.Length - 1; i >= 0; i--)
            {
                int produto = (numero[i] - '0') * peso;
                soma += produto / 10 + produto % 10;
                peso = peso == 2 ? 1 : 2;
            }
            return (10 - soma % 10) % 10;
        }

        /// <summary>Days from 07/10/1997; after 9999 the factor starts again at 1000 (22/02/2025).</summary>
        internal static string FatorDeVencimento(DateTime vencimento)
        {
            int dias = (vencimento.Date - DataBaseDoFator).Days;
            if (dias < 1000 || dias > 9999)
                dias = dias < 1000 ? 0 : (dias - 10000) % 9000 + 1000;
            return dias.ToString("0000");
        }

        /// <summary>44 digits: bank (3), currency 9, check digit, due factor (4), value in cents (10), campo livre (25).</summary>
        internal static string CodigoDeBarras(string banco, DateTime vencimento, long valorEmCentavos, string campoLivre)
        {
            if (valorEmCentavos < 0 || valorEmCentavos > 9999999999L)
                throw new Exception("Valor do documento fora do limite do código de barras.");
            string semDigito = banco + "9" + FatorDeVencimento(vencimento) + valorEmCentavos.ToString("0000000000") + campoLivre;
            return semDigito.Substring(0, 4) + DigitoCodigoDeBarras(semDigito) + semDigito.Substring(4);
        }

        /// <summary>The five fields of the linha digitável, built from the bar code.</summary>
        internal static string LinhaDigitavel(string codigoDeBarras)
        {
            string campoLivre = codigoDeBarras.Substring(19, 25);
            string campo1 = codigoDeBarras.Substring(0, 4) + campoLivre.Substring(0, 5);
            string campo2 = campoLivre.Substring(5, 10);
            string campo3 = campoLivre.Substring(15, 10);
            campo1 += Digito10(campo1);
            campo2 += Digito10(campo2);
            campo3 += Digito10(campo3);
            return new StringBuilder()
                .Append(campo1.Substring(0, 5)).Append('.').Append(campo1.Substring(5)).Append(' ')
                .Append(campo2.Substring(0, 5)).Append('.').Append(campo2.Substring(5)).Append(' ')
                .Append(campo3.Substring(0, 5)).Append('.').Append(campo3.Substring(5)).Append(' ')
                .Append(codigoDeBarras[4]).Append(' ')
                .Append(codigoDeBarras.Substring(5, 14))
                .ToString();
        }
    }
}
