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
            try
            {
                // Pega a mensagem do Pipe e converte para o tipo de mensagem de ixverenção
                var msg = pipe.GetMessage() as Mensagem;
                Object obj;

                // Executa o método e guarda o retorno
                switch (msg.Operacao)
                {
                    case "ValidacaoDeContaCorrente": obj = new ValidacaoService().ValidaContaCorrente(msg); break;
                    case "GeracaoDeBoletosHtml": obj = new HtmlService().GeraBoletosHtml(msg); break;
                    case "ImpressaoDeBoletos": obj = new ImpressaoService().ImprimeBoletos(msg); break; 
                    case "GeracaoDeArquivoDeRemessa": obj = new ArquivoDeRemessaService().GeraArquivo(msg); break;
                    case "CarregamentoDeArquivoDeRetorno": obj = new ArquivoDeRetornoService().CarregaArquivo(msg); break;
                    case "GeracaoDoNossoNumero": obj = new NossoNumeroService().GeraNossoNumero(msg); break;
                    case "ListagemLayoutsRemessa": obj = new LayoutsService().ListaLayoutsDeRemessaDisponiveis(msg); break;
                    case "ListagemLayoutsRetorno": obj = new LayoutsService().ListaLayoutsDeRetornoDisponiveis(msg); break;
                    default: throw new Exception("Operação desconhecida!");
                }
                
                // Envia o retorno para o Pipe
                pipe.SendMessage(obj);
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
