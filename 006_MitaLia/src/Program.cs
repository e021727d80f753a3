using System;
using BrinoVel;

namespace MitaLia
{
    /// <summary>Abstrai a comunicação entre a aplicação e as dependências do MitaLia </summary>
	public class Program
	{
        /// <summary>Método principal do MitaLia</summary>
        /// <param name="args">Argumentos passados por linha de comando.<br />
        /// Sem utilidade no momento.</param>
		[STAThread]
		public static void Main(string[] args)
        {
            // Cria o Pipe apropriado 
            var pipe = new PipeService();
            // The pipe is created outside the try, so a connection failure cannot be reported back
            // through it. Each run handles one request, sends one reply, then closes.
            try
            {
                // Pega a mensagem do Pipe e converte para o tipo de mensagem de ixverenção
                var msg = pipe.GetMessage() as Mensagem;
                // If the object read is not a Mensagem, msg is null. The switch then throws, and
                // that exception is sent back as the reply.
                Object retorno;

                // Executa o método e guarda o retorno
                switch (msg.Operacao)
                {
                    // Operation names are matched exactly and case-sensitively against the strings
                    // the client sends.
                    case "ValidacaoDeContaCorrente": retorno = new ValidacaoService().ValidaContaCorrente(msg); break;
                    case "GeracaoDeBoletosHtml": retorno = new HtmlService().GeraBoletosHtml(msg); break;
                    case "ImpressaoDeBoletos": retorno = new ImpressaoService().ImprimeBoletos(msg); break; 
                    case "GeracaoDeArquivoDeRemessa": retorno = new ArquivoDeRemessaService().GeraArquivo(msg); break;
                    case "CarregamentoDeArquivoDeRetorno": retorno = new ArquivoDeRetornoService().CarregaArquivo(msg); break;
                    case "GeracaoDoNossoNumero": retorno = new NossoNumeroService().GeraNossoNumero(msg); break;
                    case "ListagemLayoutsRemessa": retorno = new LayoutsService().ListaLayoutsDeRemessaDisponiveis(msg); break;
                    case "ListagemLayoutsRetorno": retorno = new LayoutsService().ListaLayoutsDeRetornoDisponiveis(msg); break;
                    // Exceptions are serialized back as the reply itself, so the client has to
                    // tell a result from an error by its type.
                    default: throw new Exception("Operação desconhecida!");
                }
                
                // Envia o retorno para o Pipe
                pipe.SendMessage(retorno);
            }
            catch (Exception ex)
            {
                // Envia o retorno para o Pipe
                pipe.SendMessage(ex);
            }
            finally
            {
                // Fecha o Pipe
                pipe.Close();
            }
		}
	}
}
