/*
 * Describes a request to e-mail a services invoice to a client: recipients, attachment file names,
 * and flags for updating the client record and sending the bank slip.
 */
using Domain.bo;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto
{
    public class SolicitacaoDeEnvioDeFaturaDeServicosPorEmailDTO
    {
        public int IdFatura { get; set; }
        public int IdCliente { get; set; }
        public string NomeDoCliente { get; set; }
        public string Destinatarios { get; set; }
        public bool AtualizarCadastroDoCliente { get; set; }
        public bool EnviarBoletoBancario { get; set; }
        public List<string> NomesDosArquivoDeNotasFiscais { get; set; }
        public List<string> NomesDosArquivoDeNotasDeDebito { get; set; }
        public List<string> NomesDosArquivoDeRecibosDeServicos { get; set; }
        public string NomeDoArquivoDeBoleto { get; set; }

        /// <summary>
        /// Skipped by data-contract serialization, so a deserialized request has it null.
        /// </summary>
        [IgnoreDataMember]
        public Domain.bo.BoletoBancario boleto { get; set; }
    }
}
