using System;
using System.Collections.Generic;
using Domain.dto;
using BrinoVel;
using CobreBemX;

namespace MitaLia
{
    /// <summary>Carrega o arquivo de retorno</summary>
    public class ArquivoDeRetornoService
    {
        /// <summary>Desserializa o conteúdo do arquivo de retorno para memória</summary>
        /// <param name="mensagem">Objeto com os parametros de configuração do ContaCorrente para operação</param>
        /// <returns>Objeto com o conteúdo do arquivo de retorno</returns>
        public ArquivoDeRetornoDeCobrancaDTO CarregaArquivo(Mensagem mensagem)
        {
            // Obtém o objeto com o conteudo da mensagem
            if (mensagem.Conteudo.GetType() != typeof(ContaCorrenteDTO))
                throw new Exception("Formato da mensagem desconhecido!");
            // The exact type check above means this cast cannot yield null. Only Id is read from
            // the DTO.
            ContaCorrenteDTO contaCorrenteDTO = mensagem.Conteudo as ContaCorrenteDTO;

            // Cria e inicializa o ContaCorrente com as informações de cadastro da mesma
            ContaCorrenteClass contaCorrente = new ContaCorrenteClass();
            contaCorrente.ArquivoLicencaTexto = mensagem.Licenca;
            // Errors from the license are only visible through UltimaMensagemErro, so it is
            // checked before any loading starts.
            if (contaCorrente.UltimaMensagemErro != null)
                throw new Exception(contaCorrente.UltimaMensagemErro);

            // Define o local e a leitura
            contaCorrente.ArquivoRetorno.Diretorio = System.IO.Path.GetDirectoryName(mensagem.NomeDoArquivo);
            contaCorrente.ArquivoRetorno.Arquivo = System.IO.Path.GetFileName(mensagem.NomeDoArquivo);
            contaCorrente.ArquivoRetorno.Layout = mensagem.Layout;
            // Loading runs only after the directory, file name and layout are set.
            contaCorrente.CarregaArquivosRetorno();

            // Define um objeto que contém os retornos do arquivo, tratado como DTO
            ArquivoDeRetornoDeCobrancaDTO arquivoMemoria = new ArquivoDeRetornoDeCobrancaDTO();
            arquivoMemoria.IdContaCorrente = contaCorrenteDTO.Id;
            arquivoMemoria.Sequencia = contaCorrente.ArquivoRetorno.Sequencia;
            arquivoMemoria.Nome = contaCorrente.ArquivoRetorno.Arquivo;
            arquivoMemoria.DataDaGravacao = contaCorrente.ArquivoRetorno.DataGravacao;
            arquivoMemoria.Detalhes = new List<ArquivoDeRetornoDeCobrancaDTO.Detalhe>();
            // A failure while reading occurrences does not throw. The DTO is returned with the
            // details read so far, and the error text is placed in Mensagem.
            try
            {
                foreach (IOcorrenciaCobranca ocorrenciaCobranca in contaCorrente.OcorrenciasCobranca)
                {
                    ArquivoDeRetornoDeCobrancaDTO.Detalhe detalheMemoria = new ArquivoDeRetornoDeCobrancaDTO.Detalhe();
                    // The detail is added before it is filled, so a failure partway through leaves
                    // a partly filled entry in Detalhes.
                    arquivoMemoria.Detalhes.Add(detalheMemoria);
                    detalheMemoria.NossoNumero = ocorrenciaCobranca.NossoNumero;
                    detalheMemoria.DataDaOcorrencia = ocorrenciaCobranca.DataOcorrencia;
                    detalheMemoria.DataDoCredito = ocorrenciaCobranca.DataCredito;
                    detalheMemoria.IsPagamento = ocorrenciaCobranca.Pagamento;
                    // Each value goes to double and then to decimal. A NaN or out-of-range value
                    // throws OverflowException, which the catch below records.
                    detalheMemoria.ValorAbatimento = (decimal)(double)ocorrenciaCobranca.ValorAbatimento;
                    detalheMemoria.ValorDesconto = (decimal)(double)ocorrenciaCobranca.ValorDesconto;
                    detalheMemoria.ValorMulta = (decimal)(double)ocorrenciaCobranca.ValorMultaPaga;
                    detalheMemoria.ValorJuros = (decimal)(double)ocorrenciaCobranca.ValorJurosPago;
                    detalheMemoria.ValorOutrosAcrescimos = (decimal)(double)ocorrenciaCobranca.ValorOutrosAcrescimos;
                    detalheMemoria.ValorRecebido = (decimal)(double)ocorrenciaCobranca.ValorPago;
                    detalheMemoria.CodigoDaOcorrencia = ocorrenciaCobranca.CodigoOcorrencia;
                }
            }
            catch (Exception ex)
            {
                arquivoMemoria.Mensagem = ex.Message;
            }
            // Retorna o objeto com o conteúdo da mensagem
            return arquivoMemoria;
        }
    }
}
