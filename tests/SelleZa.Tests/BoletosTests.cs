/*
 * Runs the slip services of MitaLiaFacade with a fixed licence text and two or three generated
 * slips, then checks their output against independent calculations. Modulo11 and Modulo10
 * recompute the check digits of the nosso número and of the linha digitável. Linha and
 * EscreveRetorno build a fixed-width CNAB400 return file, which the CobreBemX component reads
 * directly. The tests cover nosso número generation, the HTML pages, a remessa file, layout
 * listing and printing. They also cover the account-mask checks, refusal of empty lists and the
 * refusal of a retorno load on the licence message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BrinoVel;
using Domain.bo;
using Domain.dto;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>
    /// MitaLia's services through the named pipe: each MitaLiaFacade call starts a real MitaLia process (MitaLia.exe beside
    /// BrinoVel.dll) that does the work with the CobreBemX stand-in. In the services' collection (whose slips go through the
    /// same pipe), so the single-instance pipe is never shared.
    /// </summary>
    [Collection("Host")]
    public class BoletosTests
    {
        /// <summary>
        /// Every facade call gets this licence text; MensagemDeLicenca is the prefix of the error
        /// that the retorno paths report for it.
        /// </summary>
        private const string Licenca = "Banco=237";
        private const string MensagemDeLicenca = "Licença de uso do CobreBemX inválida";

        /// <summary>
        /// Slip i gets nosso número 1234+i, value 1234.56×(i+1) and ids from 701. With the default
        /// of two, the tests expect nosso números 1234 and 1235 and values 1234.56 and 2469.12.
        /// </summary>
        private static List<BoletoBancario> Boletos(int quantidade = 2)
        {
            var boletos = new List<BoletoBancario>();
            for (int i = 0; i < quantidade; i++)
                boletos.Add(new BoletoBancario
                {
                    IdContaAReceber = 701 + i,
                    CodigoDoBanco = "237",
                    CodigoDaAgencia = "1234-5",
                    NumeroDaContaCorrente = "0012345-6",
                    CodigoDoCedente = "7654321",
                    NossoNumero = (1234 + i).ToString(),
                    NomeDoSacado = "José Antônio " + i,
                    CPFDoSacado = "123.456.789-0" + i,
                    EnderecoDoSacado = "Rua A, " + i,
                    BairroDoSacado = "Centro",
                    CidadeDoSacado = "Maringá",
                    EstadoDoSacado = "PR",
                    CepDoSacado = "87010-000",
                    DataDoDocumento = new DateTime(2026, 12, 1),
                    DataDeVencimento = new DateTime(2026, 12, 20),
                    Valor = 1234.56m * (i + 1),
                    Aceite = "N",
                    TipoDeDocumento = "DM",
                    Demonstrativo = "Parcela " + (i + 1) + "\nSafra 2026",
                    InstrucoesCaixa = "Não receber após o vencimento",
                    NomeLogotipo = "logo.png"
                });
            return boletos;
        }

        /// <summary>Modulo 11, weights 2 to 9 from the right; 10 and 11 give 0.</summary>
        internal static int Modulo11(string numero)
        {
            // Weights run 2,3,…,9 from the rightmost digit and then restart at 2. Worked example
            // "00000001234": 4×2+3×3+2×4+1×5 = 30, 30 mod 11 = 8, 11−8 = 3, which matches the "-3"
            // asserted for the first slip.
            int soma = 0, peso = 2;
            for (int i = numero.Length - 1; i >= 0; i--)
            {
                soma += (numero[i] - '0') * peso;
                peso = peso == 9 ? 2 : peso + 1;
            }
            int digito = 11 - soma % 11;
            // A remainder of 0 or 1 would give 11 or 10, and both become 0. For "00000001235" the
            // sum is 32, remainder 10, and 11−10 = 1 gives the asserted "-1".
            return digito >= 10 ? 0 : digito;
        }

        /// <summary>
        /// Weights alternate 2,1,2,… from the right, and each product adds its decimal digits (for
        /// example 7×2 = 14 counts as 1+4). With "123" the steps are 3×2=6, 2×1=2 and 1×2=2, for a
        /// total of 10, so (10−0) mod 10 = 0.
        /// </summary>
        private static int Modulo10(string numero)
        {
            int soma = 0, peso = 2;
            for (int i = numero.Length - 1; i >= 0; i--)
            {
                int produto = (numero[i] - '0') * peso;
                soma += produto / 10 + produto % 10;
                peso = peso == 2 ? 1 : 2;
            }
            // The final mod 10 turns a sum that is already a multiple of ten into check digit 0
            // instead of 10.
            return (10 - soma % 10) % 10;
        }

        [Fact]
        public void NossoNumeroGetsTheBanksLengthAndItsModulo11Digit()
        {
            List<BoletoBancario> boletos = new MitaLiaFacade().GeraNossoNumero(Licenca, Boletos());

            Assert.Equal(2, boletos.Count);
            Assert.Equal("00000001234-3", boletos[0].NossoNumeroCompleto);
            foreach (var boleto in boletos)
            {
                // Nosso número is compared after left-padding to 11 digits, which is the length
                // the facade is expected to produce.
                string numero = boleto.NossoNumero.PadLeft(11, '0');
                Assert.Equal(numero + "-" + Modulo11(numero), boleto.NossoNumeroCompleto);
            }
        }

        [Fact]
        public void HtmlCarriesTheLinhaDigitavelTheBarsAndTheLocalImageFolder()
        {
            List<string> paginas = new MitaLiaFacade().GeraBoletosHtml(Licenca, Boletos());

            Assert.Equal(2, paginas.Count);
            string html = paginas[0];
            // The regex captures the five linha digitável fields as groups 1–8. Groups 1–6 are
            // fields one to three, each split at its dot; group 7 is the single general check
            // digit, and group 8 is the 14-digit factor-and-value field.
            Match linha = Regex.Match(html, @"(\d{5})\.(\d{5}) (\d{5})\.(\d{6}) (\d{5})\.(\d{6}) (\d) (\d{14})");
            Assert.True(linha.Success, "linha digitável not found");
            string campo1 = linha.Groups[1].Value + linha.Groups[2].Value;
            string campo2 = linha.Groups[3].Value + linha.Groups[4].Value;
            string campo3 = linha.Groups[5].Value + linha.Groups[6].Value;
            // The first field must open with the bank code 237 followed by 9.
            Assert.StartsWith("2379", campo1);
            foreach (string campo in new[] { campo1, campo2, campo3 })
                Assert.Equal(Modulo10(campo.Substring(0, campo.Length - 1)), campo[campo.Length - 1] - '0');
            // due factor of 20/12/2026 (1000 on 22/02/2025) and the value in cents
            Assert.Equal("16660000123456", linha.Groups[8].Value);
            Assert.Contains("00000001234-3", html);
            Assert.Contains("Parcela 1<br>Safra 2026", html);
            // The name is compared in upper case, so the check passes whether or not the page
            // changes the case of the payer's name.
            Assert.Contains("JOS", html.ToUpperInvariant());
            // Interleaved 2 of 5 over 44 digits: 4 start, 22 pairs of 10, 3 stop elements
            Assert.Equal(227, Regex.Matches(html, @"[pb]\.gif").Count);
            // The bar images and the logo must be referenced from a boletos folder, not from
            // another location.
            Assert.Contains(@"boletos\p.gif", html);
            Assert.Contains(@"boletos\logo.png", html);
        }

        [Fact]
        public void RemessaFileIsWrittenInCnab400()
        {
            string arquivo = Path.Combine(Path.GetTempPath(), "boletos-teste-" + Guid.NewGuid().ToString("N"), "REM0001.TXT");
            Directory.CreateDirectory(Path.GetDirectoryName(arquivo));

            new MitaLiaFacade().GeraArquivoDeRemessa(Licenca, Boletos(3), arquivo, "CNAB400");

            string[] linhas = File.ReadAllLines(arquivo);
            // Three slips give a header, three detail records and a trailer. Every record has the
            // fixed CNAB400 width of 400 characters.
            Assert.Equal(5, linhas.Length);
            Assert.All(linhas, l => Assert.Equal(400, l.Length));
            Assert.StartsWith("01REMESSA", linhas[0]);
            Assert.Equal("237", linhas[0].Substring(76, 3));
            for (int i = 1; i <= 3; i++)
            {
                string detalhe = linhas[i];
                Assert.Equal('1', detalhe[0]);
                // Positions 2–5 of a detail record hold the agency digits from "1234-5", without
                // its check digit.
                Assert.Equal("1234", detalhe.Substring(1, 4));
                string nossoNumero = (1233 + i).ToString().PadLeft(11, '0');
                // Here i runs from 1, so 1233+i yields the nosso números 1234…1236 of slips 0…2.
                // Each is written as 11 digits plus its Modulo11 digit, with no hyphen.
                Assert.Equal(nossoNumero + Modulo11(nossoNumero), detalhe.Substring(62, 12));
                Assert.Equal("201226", detalhe.Substring(120, 6));
                // Values are written in cents and zero-padded to 13 digits: i=2 gives
                // 0000000246912 for 2469.12.
                Assert.Equal((123456L * i).ToString().PadLeft(13, '0'), detalhe.Substring(126, 13));
                // The payer's name is expected in upper case without accents.
                Assert.StartsWith("JOSE ANTONIO", detalhe.Substring(234, 40));
                // The sequence number in the last six positions counts records from 1. The details
                // are records 2 to 4 and the trailer is record 5.
                Assert.Equal((i + 1).ToString("000000"), detalhe.Substring(394, 6));
            }
            Assert.Equal('9', linhas[4][0]);
            Assert.Equal("000005", linhas[4].Substring(394, 6));
        }

        [Fact]
        public void RemessaInAnUnknownLayoutIsRefused()
        {
            string arquivo = Path.Combine(Path.GetTempPath(), "REM-" + Guid.NewGuid().ToString("N") + ".TXT");
            var ex = Assert.Throws<Exception>(() => new MitaLiaFacade().GeraArquivoDeRemessa(Licenca, Boletos(), arquivo, "CNAB999"));
            Assert.Contains("CNAB999", ex.Message);
            // Refusal of the unknown layout must happen before the target file is created.
            Assert.False(File.Exists(arquivo));
        }

        [Fact]
        public void LayoutsAreListed()
        {
            var facade = new MitaLiaFacade();
            Assert.Equal(new List<string> { "CNAB400" }, facade.ListaLayoutsDeRemessa(Licenca));
            Assert.Equal(new List<string> { "CNAB400" }, facade.ListaLayoutsDeRetorno(Licenca));
        }

        [Fact]
        public void PrintingWritesToTheDefaultPrinterStandIn()
        {
            string impressora = Path.Combine(Path.GetTempPath(), "CobreBemX", "Impressora");
            // Files already present are recorded first, so only files written by this call are
            // counted.
            var antes = Directory.Exists(impressora) ? Directory.GetFiles(impressora) : new string[0];

            new MitaLiaFacade().ImprimeBoletos(Licenca, Boletos());

            string[] novos = Directory.GetFiles(impressora).Except(antes).ToArray();
            // One printed file holds both slips, as the two nosso números checked below show.
            Assert.Single(novos);
            string impresso = File.ReadAllText(novos[0]);
            Assert.Contains("00000001234-3", impresso);
            Assert.Contains("00000001235-1", impresso);
        }

        [Fact]
        public void AccountOutsideTheBanksMasksIsRefusedWithEveryMismatch()
        {
            var facade = new MitaLiaFacade();
            // This account matches the bank masks and must pass without an exception.
            facade.ValidaContaCorrente(Licenca, new ContaCorrenteBO { CodigoAgencia = "1234-5", Numero = "0012345-6", CodigoDoCedente = "7654321", ProximoNossoNumero = "00000001234" });

            var ex = Assert.Throws<Exception>(() => facade.ValidaContaCorrente(Licenca,
                new ContaCorrenteBO { CodigoAgencia = "1234", Numero = "12345", CodigoDoCedente = "7654321", ProximoNossoNumero = "00000001234" }));
            Assert.Contains("Código da agência fora do padrão do banco.\nUtilize o padrão 0000-0", ex.Message);
            Assert.Contains("Número da conta corrente fora do padrão do banco.\nUtilize o padrão 0000000-0", ex.Message);
            // The message lists every field that breaks its mask, here agency and account. It
            // names neither the valid nosso número nor the valid cedente code.
            Assert.DoesNotContain("Nosso número", ex.Message);
            Assert.DoesNotContain("cedente", ex.Message);
        }

        [Fact]
        public void EmptyListsAreRefused()
        {
            var facade = new MitaLiaFacade();
            // Each call refuses an empty list before doing any work. The remessa call reports the
            // same message as printing.
            Assert.Equal("Nenhum boleto a calcular!", Assert.Throws<Exception>(() => facade.GeraNossoNumero(Licenca, new List<BoletoBancario>())).Message);
            Assert.Equal("Nenhum boleto a emitir!", Assert.Throws<Exception>(() => facade.GeraBoletosHtml(Licenca, new List<BoletoBancario>())).Message);
            Assert.Equal("Nenhum boleto a imprimir!", Assert.Throws<Exception>(() => facade.ImprimeBoletos(Licenca, new List<BoletoBancario>())).Message);
            Assert.Equal("Nenhum boleto a imprimir!", Assert.Throws<Exception>(() => facade.GeraArquivoDeRemessa(Licenca, new List<BoletoBancario>(), "/tmp/x.txt", "CNAB400")).Message);
        }

        [Fact]
        public void RetornoLoadIsRefusedBecauseTheComponentNeverAcceptsTheLicence()
        {
            string arquivo = EscreveRetorno();
            var ex = Assert.Throws<Exception>(() => new MitaLiaFacade().CarregaArquivoDeRetorno(Licenca, new ContaCorrenteDTO { Id = 1 }, arquivo, "CNAB400"));
            Assert.StartsWith(MensagemDeLicenca, ex.Message);
        }

        /// <summary>The component itself reads the retorno file (MitaLia refuses before, on the licence message).</summary>
        [Fact]
        public void ComponentReadsTheOccurrencesOfARetornoFile()
        {
            string arquivo = EscreveRetorno();
            var conta = new CobreBemX.ContaCorrenteClass();
            conta.ArquivoLicencaTexto = Licenca;
            // The component records the licence error in UltimaMensagemErro but, as the rest of
            // this test shows, still loads the return file.
            Assert.StartsWith(MensagemDeLicenca, conta.UltimaMensagemErro);
            conta.ArquivoRetorno.Diretorio = Path.GetDirectoryName(arquivo);
            conta.ArquivoRetorno.Arquivo = Path.GetFileName(arquivo);
            conta.ArquivoRetorno.Layout = "CNAB400";
            conta.CarregaArquivosRetorno();

            // The sequence 42 comes from "00042" at position 109 of the header. Header dates
            // written as ddMMyy are reported as dd/MM/yyyy.
            Assert.Equal(42, conta.ArquivoRetorno.Sequencia);
            Assert.Equal("15/12/2026", conta.ArquivoRetorno.DataGravacao);
            var ocorrencias = conta.OcorrenciasCobranca.ToList();
            Assert.Equal(2, ocorrencias.Count);
            Assert.Equal("00000001234-3", ocorrencias[0].NossoNumero);
            Assert.Equal("06", ocorrencias[0].CodigoOcorrencia);
            // Occurrence code 06 counts as a payment; the second record, with code 02, does not,
            // and so it has an empty credit date.
            Assert.True(ocorrencias[0].Pagamento);
            Assert.Equal("14/12/2026", ocorrencias[0].DataOcorrencia);
            Assert.Equal("15/12/2026", ocorrencias[0].DataCredito);
            // The values come from the 13-digit cent fields of the paid record, for example
            // 0000000123456 at position 254 read as 1234.56.
            Assert.Equal(1234.56, ocorrencias[0].ValorPago, 2);
            Assert.Equal(1.00, ocorrencias[0].ValorAbatimento, 2);
            Assert.Equal(2.00, ocorrencias[0].ValorDesconto, 2);
            Assert.Equal(3.00, ocorrencias[0].ValorJurosPago, 2);
            Assert.Equal(4.00, ocorrencias[0].ValorOutrosAcrescimos, 2);
            Assert.Equal(5.00, ocorrencias[0].ValorMultaPaga, 2);
            Assert.Equal("00000001235-1", ocorrencias[1].NossoNumero);
            Assert.False(ocorrencias[1].Pagamento);
            Assert.Equal(string.Empty, ocorrencias[1].DataCredito);
        }

        private static string EscreveRetorno()
        {
            // Each Linha argument pair is a 1-based CNAB position followed by the text to place
            // there. The detail records carry nosso número as 11 digits plus its check digit from
            // position 63.
            string header = Linha(1, "02RETORNO", 77, "237", 95, "151226", 109, "00042", 395, "000001");
            string pago = Linha(1, "1", 63, "000000012343", 109, "06", 111, "141226", 228, "0000000000100", 241, "0000000000200",
                254, "0000000123456", 267, "0000000000300", 280, "0000000000400", 296, "151226", 302, "0000000000500", 395, "000002");
            string entrada = Linha(1, "1", 63, "000000012351", 109, "02", 111, "101226", 395, "000003");
            string trailer = Linha(1, "9", 395, "000004");
            string arquivo = Path.Combine(Path.GetTempPath(), "RET-" + Guid.NewGuid().ToString("N") + ".TXT");
            // Records are joined with CRLF and the file ends with one, so the trailer is a
            // complete line.
            File.WriteAllText(arquivo, string.Join("\r\n", header, pago, entrada, trailer) + "\r\n");
            return arquivo;
        }

        internal static string Linha(params object[] campos)
        {
            // The line starts as 400 spaces, so any position no pair writes stays blank. Each pair
            // copies its text starting at index position−1: Linha(1, "9", 395, "000004") puts '9'
            // at index 0 and "000004" at indices 394–399.
            char[] linha = new string(' ', 400).ToCharArray();
            for (int i = 0; i < campos.Length; i += 2)
                ((string)campos[i + 1]).CopyTo(0, linha, (int)campos[i] - 1, ((string)campos[i + 1]).Length);
            return new string(linha);
        }
    }
}
