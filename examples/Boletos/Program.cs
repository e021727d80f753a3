/*
 * Builds one sample account and runs each facade step through Executa, so a step that throws only
 * prints its message and the next step still runs. Each step that needs boletos gets new objects
 * from CriaBoletos, so nothing one step changes on them reaches the next. Every file written goes
 * to the output folder, which is created before any step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BrinoVel;
using Domain.bo;
using Domain.dto;

namespace Boletos
{
    /// <summary>
    /// Calls each MitaLiaFacade method the way the desktop client does: validate the account, compute the nosso número,
    /// render, print, write the remessa file, list the layouts and load a retorno file.
    /// Usage: mono Boletos.exe [licence text file] [output folder] (set MONO_IOMAP=all).
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // The licence text comes from IFinanceiroService.ConsultaLicencaCobranca for the account; here from a file.
            string licenca = args.Length > 0 ? File.ReadAllText(args[0]) : "Banco=237";
            // Without a second argument the files go to a folder under the system temp directory;
            // CreateDirectory does nothing when that folder already exists.
            string pasta = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "boletos-exemplo");
            Directory.CreateDirectory(pasta);

            // ProximoNossoNumero is the first nosso número: CriaBoletos adds 0 and 1 to it, so the
            // two boletos get "1234" and "1235", their leading zeros dropped by long.Parse.
            var contaCorrente = new ContaCorrenteBO
            {
                Id = 1, Nome = "Cobrança", CodigoDoBanco = "237", CodigoAgencia = "1234-5", Numero = "0012345-6",
                CodigoDoCedente = "7654321", ProximoNossoNumero = "00000001234", PossuiCobranca = true
            };
            var facade = new MitaLiaFacade();

            Executa("ValidaContaCorrente", () =>
            {
                facade.ValidaContaCorrente(licenca, contaCorrente);
                Console.WriteLine("conta corrente de acordo com as máscaras do banco");
            });

            Executa("GeraNossoNumero", () =>
            {
                // Prints each title's id next to the nosso número it was given and the full one
                // returned by the facade.
                foreach (var boleto in facade.GeraNossoNumero(licenca, CriaBoletos(contaCorrente)))
                    Console.WriteLine("título {0}: nosso número {1} -> {2}", boleto.IdContaAReceber, boleto.NossoNumero, boleto.NossoNumeroCompleto);
            });

            Executa("GeraBoletosHtml", () =>
            {
                List<string> paginas = facade.GeraBoletosHtml(licenca, CriaBoletos(contaCorrente));
                // File names count from 1, so two pages give boleto1.html and boleto2.html,
                // overwriting any from an earlier run.
                for (int i = 0; i < paginas.Count; i++)
                {
                    string arquivo = Path.Combine(pasta, "boleto" + (i + 1) + ".html");
                    File.WriteAllText(arquivo, paginas[i]);
                    Console.WriteLine("{0} ({1} caracteres)", arquivo, paginas[i].Length);
                }
            });

            Executa("ImprimeBoletos", () =>
            {
                facade.ImprimeBoletos(licenca, CriaBoletos(contaCorrente));
                Console.WriteLine("boletos enviados à impressora padrão");
            });

            Executa("GeraArquivoDeRemessa", () =>
            {
                // The first layout listed is used; an empty list throws at layouts[0], and Executa
                // reports that as refused.
                List<string> layouts = facade.ListaLayoutsDeRemessa(licenca);
                string arquivo = Path.Combine(pasta, "REMESSA.TXT");
                facade.GeraArquivoDeRemessa(licenca, CriaBoletos(contaCorrente), arquivo, layouts[0]);
                Console.WriteLine("{0}:", arquivo);
                // The file is read back and printed whole, so the remessa content can be checked
                // on the console.
                Console.WriteLine(File.ReadAllText(arquivo));
            });

            Executa("ListaLayoutsDeRemessa", () => Console.WriteLine(string.Join(", ", facade.ListaLayoutsDeRemessa(licenca))));
            Executa("ListaLayoutsDeRetorno", () => Console.WriteLine(string.Join(", ", facade.ListaLayoutsDeRetorno(licenca))));

            Executa("CarregaArquivoDeRetorno", () =>
            {
                // The retorno call takes a ContaCorrenteDTO, so the account fields are copied over
                // from the BO.
                var conta = new ContaCorrenteDTO { Id = contaCorrente.Id, CodigoAgencia = contaCorrente.CodigoAgencia, CodigoDoBanco = contaCorrente.CodigoDoBanco,
                    CodigoDoCedente = contaCorrente.CodigoDoCedente, Numero = contaCorrente.Numero, ProximoNossoNumero = contaCorrente.ProximoNossoNumero };
                // A third argument names the retorno file to load; otherwise RETORNO.TXT in the
                // output folder is read.
                string arquivo = args.Length > 2 ? args[2] : Path.Combine(pasta, "RETORNO.TXT");
                // As with the remessa, the first retorno layout is used.
                ArquivoDeRetornoDeCobrancaDTO retorno = facade.CarregaArquivoDeRetorno(licenca, conta, arquivo, facade.ListaLayoutsDeRetorno(licenca)[0]);
                Console.WriteLine("arquivo {0}, sequência {1}, gravado em {2}", retorno.Nome, retorno.Sequencia, retorno.DataDaGravacao);
                foreach (var detalhe in retorno.Detalhes)
                    Console.WriteLine("{0} ocorrência {1} pago {2} em {3}", detalhe.NossoNumero, detalhe.CodigoDaOcorrencia, detalhe.ValorRecebido, detalhe.DataDoCredito);
            });
        }

        private static List<BoletoBancario> CriaBoletos(ContaCorrenteBO contaCorrente)
        {
            var boletos = new List<BoletoBancario>();
            // Two boletos with ids 501 and 502: the first to a company with a CNPJ, the second to
            // a person with a CPF, worth 1500.75 and 3001.50, both due 30 days from today.
            for (int i = 0; i < 2; i++)
            {
                boletos.Add(new BoletoBancario
                {
                    IdContaAReceber = 501 + i,
                    IdContaCorrente = contaCorrente.Id,
                    CodigoDoBanco = contaCorrente.CodigoDoBanco,
                    CodigoDaAgencia = contaCorrente.CodigoAgencia,
                    NumeroDaContaCorrente = contaCorrente.Numero,
                    CodigoDoCedente = contaCorrente.CodigoDoCedente,
                    NossoNumero = (long.Parse(contaCorrente.ProximoNossoNumero) + i).ToString(),
                    NomeDoSacado = i == 0 ? "Cerealista Boa Safra Ltda" : "João Pereira",
                    CNPJDoSacado = i == 0 ? "12.345.678/0001-90" : null,
                    CPFDoSacado = i == 0 ? null : "123.456.789-09",
                    EnderecoDoSacado = "Rodovia PR-445, km " + (10 + i),
                    BairroDoSacado = "Zona Rural",
                    CidadeDoSacado = "Londrina",
                    EstadoDoSacado = "PR",
                    CepDoSacado = "86001-970",
                    DataDoDocumento = DateTime.Today,
                    DataDeVencimento = DateTime.Today.AddDays(30),
                    Valor = 1500.75m * (i + 1),
                    Aceite = "N",
                    TipoDeDocumento = "DM",
                    Demonstrativo = "Venda de soja\nParcela " + (i + 1) + " de 2",
                    InstrucoesCaixa = "Após o vencimento cobrar multa de 2%\nNão receber após 30 dias do vencimento",
                    NomeLogotipo = "logotipo.png"
                });
            }
            return boletos;
        }

        /// <summary>
        /// Prints the step's name before running it, so each output or refusal follows its heading.
        /// </summary>
        private static void Executa(string metodo, Action acao)
        {
            Console.WriteLine("== " + metodo);
            try
            {
                acao();
            }
            catch (Exception ex)
            {
                // Only the message is shown, so a refusal reads as the facade's own text, with no
                // stack trace.
                Console.WriteLine("recusado: " + ex.Message);
            }
        }
    }
}
