/*
 * Describes one request to e-mail an NF-e to a client, with flags for a bank slip and a
 * client-record update.
 */
namespace Domain.dto
{
    public class SolicitacaoDeEnvioDeNFePorEmailDTO
    {
        public int IdNota { get; set; }
        public int NumeroDaNota { get; set; }
        public int IdCliente { get; set; }
        public string NomeDoCliente { get;set;}
        /// <summary>
        /// This is a single string, not the list that ParametrosParaEMailDTO uses.
        /// </summary>
        public string Destinatarios { get; set; }
        public bool AtualizarCadastroDoCliente { get; set; }
        public bool EnviarBoletoBancario { get; set; }
        public string NomeDoArquivoDeNota { get; set; }
        public string NomeDoArquivoDeBoleto { get; set; }
    }
}
