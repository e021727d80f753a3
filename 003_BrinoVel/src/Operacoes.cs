/*
 * Holds the operation names as string constants; each value equals its own constant name and
 * matches a string MitaLiaFacade writes literally into Mensagem.
 */
namespace BrinoVel
{
    public class Operacoes
    {
        /// <summary>
        /// Changing a value here does not change the facade's messages.
        /// </summary>
        public const string ValidacaoDeContaCorrente = "ValidacaoDeContaCorrente";
        public const string GeracaoDeBoletosHtml = "GeracaoDeBoletosHtml";
        public const string ImpressaoDeBoletos = "ImpressaoDeBoletos";
        public const string GeracaoDeArquivoDeRemessa = "GeracaoDeArquivoDeRemessa";
        public const string CarregamentoDeArquivoDeRetorno = "CarregamentoDeArquivoDeRetorno";
        public const string GeracaoDoNossoNumero = "GeracaoDoNossoNumero";
        public const string ListagemLayoutsRemessa = "ListagemLayoutsRemessa";
        public const string ListagemLayoutsRetorno = "ListagemLayoutsRetorno";
    }
}
