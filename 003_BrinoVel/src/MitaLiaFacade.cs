/*
 * Wraps each remote operation in a Mensagem, sends it through a newly created PipeService, and
 * turns the reply into a return value or an exception. Each method builds the message from an
 * operation string and the license, then calls SendMessage. It throws when the reply is a plain
 * Exception, and otherwise casts the reply where a value is returned. Methods that send boletos
 * first rewrite their text fields in place. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.bo;
using Domain.dto;

namespace BrinoVel
{
    public class MitaLiaFacade
    {
        /// <summary>
        /// Copies six fields of the business object into a fresh ContaCorrenteDTO and sends only
        /// that DTO, so a field not copied here is never sent. The method returns normally for any
        /// reply other than a plain Exception.
        /// </summary>
        public void ValidaContaCorrente(string licenca, ContaCorrenteBO contaCorrente)
        {
            ContaCorrenteDTO contaCorrenteDto = new ContaCorrenteDTO();

            contaCorrenteDto.CodigoAgencia = contaCorrente.CodigoAgencia;
            contaCorrenteDto.CodigoDoBanco = contaCorrente.CodigoDoBanco;
            contaCorrenteDto.CodigoDoCedente = contaCorrente.CodigoDoCedente;
            contaCorrenteDto.Id = contaCorrente.Id;
            contaCorrenteDto.Numero = contaCorrente.Numero;
            contaCorrenteDto.ProximoNossoNumero = contaCorrente.ProximoNossoNumero;

            PipeService pipeService = new PipeService();
            Mensagem message = new Mensagem("ValidacaoDeContaCorrente", licenca, contaCorrenteDto);
            object response = pipeService.SendMessage(message);
            // The comparison uses exact types, so only a plain Exception instance becomes a throw,
            // and a null reply makes GetType throw NullReferenceException. The new exception
            // carries only the message text.
            if (response.GetType() == typeof (Exception))
                throw new Exception((response as Exception).Message);
        }

        public List<BoletoBancario> GeraNossoNumero(string licenca, List<BoletoBancario> boletos)
        {
            PipeService pipeService = new PipeService();
            Mensagem mensagem = new Mensagem("GeracaoDoNossoNumero", licenca, boletos);
            object retorno = pipeService.SendMessage(mensagem);
            if (retorno.GetType() == typeof(Exception))
                throw new Exception((retorno as Exception).Message);

            // The as cast yields null rather than throwing if the reply is some other type.
            return retorno as List<BoletoBancario>;
        }
        
        public List<string> GeraBoletosHtml(string licenca, List<BoletoBancario> boletos)
        {
            // Mutates the caller's boletos before sending: null instruction and statement texts
            // become empty strings, and each newline becomes <br>.
            foreach (var boletoBancario in boletos)
            {
                boletoBancario.InstrucoesCaixa = boletoBancario.InstrucoesCaixa == null ? string.Empty : boletoBancario.InstrucoesCaixa.Replace("\n", "<br>");
                boletoBancario.Demonstrativo = boletoBancario.Demonstrativo == null ? string.Empty : boletoBancario.Demonstrativo.Replace("\n", "<br>");
            }

                PipeService pipeService = new PipeService();
                Mensagem mensagem = new Mensagem("GeracaoDeBoletosHtml", licenca, boletos);
                object retorno = pipeService.SendMessage(mensagem);
                if (retorno.GetType() == typeof(Exception))
                    throw new Exception((retorno as Exception).Message);

                List<string> boletosHtml = retorno as List<string>;

                // Builds the application base directory with exactly one trailing backslash, then
                // appends the boletos folder; a base of C:\app gives C:\app\boletos\.
                string caminhoDaImagem = AppDomain.CurrentDomain.BaseDirectory.EndsWith(@"\") ? AppDomain.CurrentDomain.BaseDirectory : AppDomain.CurrentDomain.BaseDirectory + @"\";
                caminhoDaImagem += @"boletos\";

                for (int i = 0; i < boletosHtml.Count; i++)
                {
                    // Prefixes every src=" occurrence, so src="logo.png" becomes
                    // src="C:\app\boletos\logo.png", while a string without src=" is left
                    // unchanged.
                    boletosHtml[i] = boletosHtml[i].Replace("src=\"", "src=\"" + caminhoDaImagem);
                }
            return boletosHtml;
        }

        /// <summary>
        /// Sends the boletos for printing after the same newline normalisation; success means only
        /// that the reply was not a plain Exception.
        /// </summary>
        public void ImprimeBoletos(string licenca, List<BoletoBancario> boletos)
        {
            foreach (var boletoBancario in boletos)
            {
                boletoBancario.InstrucoesCaixa = boletoBancario.InstrucoesCaixa == null ? string.Empty : boletoBancario.InstrucoesCaixa.Replace("\n", "<br>");
                boletoBancario.Demonstrativo = boletoBancario.Demonstrativo == null ? string.Empty : boletoBancario.Demonstrativo.Replace("\n", "<br>");
            }

            PipeService pipeService = new PipeService();
            Mensagem mensagem = new Mensagem("ImpressaoDeBoletos", licenca, boletos);
            object retorno = pipeService.SendMessage(mensagem);
            if (retorno.GetType() == typeof(Exception))
                throw new Exception((retorno as Exception).Message);
        }

        /// <summary>
        /// Passes nomeDoArquivo and layout through the five-argument Mensagem constructor alongside
        /// the boletos, after the same in-place text normalisation.
        /// </summary>
        public void GeraArquivoDeRemessa(string licenca, List<BoletoBancario> boletos, string nomeDoArquivo, string layout)
        {
            foreach (var boletoBancario in boletos)
            {
                boletoBancario.InstrucoesCaixa = boletoBancario.InstrucoesCaixa == null ? string.Empty : boletoBancario.InstrucoesCaixa.Replace("\n", "<br>");
                boletoBancario.Demonstrativo = boletoBancario.Demonstrativo == null ? string.Empty : boletoBancario.Demonstrativo.Replace("\n", "<br>");
            }

            PipeService pipeService = new PipeService();
            Mensagem mensagem = new Mensagem("GeracaoDeArquivoDeRemessa", licenca, boletos, nomeDoArquivo,  layout);
            object retorno = pipeService.SendMessage(mensagem);
            if (retorno.GetType() == typeof(Exception))
                throw new Exception((retorno as Exception).Message);
        }

        /// <summary>
        /// Sends the account DTO with the file name and layout, and expects an
        /// ArquivoDeRetornoDeCobrancaDTO back.
        /// </summary>
        public ArquivoDeRetornoDeCobrancaDTO CarregaArquivoDeRetorno(string licenca, ContaCorrenteDTO contaCorrente, string nomeDoArquivo, string layout)
        {
            PipeService pipeService = new PipeService();
            Mensagem mensagem = new Mensagem("CarregamentoDeArquivoDeRetorno", licenca, contaCorrente ,nomeDoArquivo,  layout);
            object retorno = pipeService.SendMessage(mensagem);
            if (retorno.GetType() == typeof(Exception))
                throw new Exception((retorno as Exception).Message);

            ArquivoDeRetornoDeCobrancaDTO arquivo = retorno as ArquivoDeRetornoDeCobrancaDTO;
            // A parsed file whose Detalhes has no entries is reported as an error instead of being
            // returned.
            if(!arquivo.Detalhes.Any())
            {
                throw new Exception("Arquivo vazio!");   
            }

            return arquivo;
        }

        /// <summary>
        /// Uses the two-argument constructor, so the message has no payload, and returns the layout
        /// names from the reply.
        /// </summary>
        public List<string> ListaLayoutsDeRemessa(string licenca)
        {
            PipeService pipeService = new PipeService();
            Mensagem mensagem = new Mensagem("ListagemLayoutsRemessa", licenca);
            object retorno = pipeService.SendMessage(mensagem);
            if (retorno.GetType() == typeof(Exception))
                throw new Exception((retorno as Exception).Message);

            return retorno as List<string>;
        }

        /// <summary>
        /// Same sequence as ListaLayoutsDeRemessa, with the retorno operation string.
        /// </summary>
        public List<string> ListaLayoutsDeRetorno(string licenca)
        {
            PipeService pipeService = new PipeService();
            Mensagem mensagem = new Mensagem("ListagemLayoutsRetorno", licenca);
            object retorno = pipeService.SendMessage(mensagem);
            if (retorno.GetType() == typeof(Exception))
                throw new Exception((retorno as Exception).Message);

            return retorno as List<string>;
        }
    }
}
