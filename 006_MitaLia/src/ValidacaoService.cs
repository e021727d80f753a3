using System;
using System.Text;
using CobreBemX;
using Domain.dto;
using BrinoVel;

namespace MitaLia
{
    /// <summary>Realiza as validações</summary>
    public class ValidacaoService
    {
        /// <summary>Método de validação </summary>
        /// <param name="mensagem">Objeto com os parametros de configuração do ContaCorrente para operação</param>
        /// <returns>string "sucesso"</returns>
        public string ValidaContaCorrente(Mensagem mensagem)
        {
            // Obtém o objeto com o conteúdo da mensagem
            if (mensagem.Conteudo.GetType() != typeof(ContaCorrenteDTO))
                throw new Exception("Formato da mensagem desconhecido!");
            ContaCorrenteDTO contaCorrenteDTO = (ContaCorrenteDTO)mensagem.Conteudo;

            // Chama o objeto genérico de ContaCorrente
            var contaCorrente = new ContaCorrenteClass();
            //Chama a licença
            contaCorrente.ArquivoLicencaTexto = mensagem.Licenca;
            // The masks are read from the component only after the license is set.
            ValidaMascaras(contaCorrente, contaCorrenteDTO);
            return "Sucesso";
        }

        /// <summary>Controla a inserção de mascaras para Agencia/Conta corrente.</summary>
        /// <param name="contaCorrente">Construtor dos componentes em si</param>
        /// <param name="contaCorrenteDTO">Objeto com os informações</param>
        private static void ValidaMascaras(ContaCorrenteClass contaCorrente, ContaCorrenteDTO contaCorrenteDTO)
        {
            // All four checks run and their messages are collected, so the caller sees every
            // failure at once in a single exception.
            var mensagem = new StringBuilder();
            if (!ValidaMascara(contaCorrenteDTO.ProximoNossoNumero, contaCorrente.MascaraNossoNumero))
                mensagem.AppendLine(String.Format("Nosso número fora do padrão do banco.\nUtilize o padrão {0}\n", contaCorrente.MascaraNossoNumero));
            if (!ValidaMascara(contaCorrenteDTO.CodigoAgencia, contaCorrente.MascaraCodigoAgencia))
                mensagem.AppendLine(String.Format("Código da agência fora do padrão do banco.\nUtilize o padrão {0}\n", contaCorrente.MascaraCodigoAgencia));
            if (!ValidaMascara(contaCorrenteDTO.Numero, contaCorrente.MascaraContaCorrente))
                mensagem.AppendLine(String.Format("Número da conta corrente fora do padrão do banco.\nUtilize o padrão {0}\n", contaCorrente.MascaraContaCorrente));
            if (!ValidaMascara(contaCorrenteDTO.CodigoDoCedente, contaCorrente.MascaraCodigoCedente))
                mensagem.AppendLine(String.Format("Código do cedente fora do padrão do banco.\nUtilize o padrão {0}\n", contaCorrente.MascaraCodigoCedente));
            if (mensagem.Length > 0)
                throw new Exception(mensagem.ToString());
        }

        /// <summary>Valida a mascara</summary>
        /// <param name="valorFormatado">Valor a ser formatado</param>
        /// <param name="mascara">Mascara a ser validada</param>
        /// <returns>True para validado, False para não validado</returns>
        private static bool ValidaMascara(string valorFormatado, string mascara)
        {
            // A null mask accepts any value, even null or blank.
            if (mascara == null)
                return true;
            // A null or blank value fails against any non-null mask.
            if (valorFormatado == null || valorFormatado.Trim().Length == 0)
                return false;
            // The value is trimmed before its length is compared, and the length must equal the
            // mask's exactly. For example, mask "0000-0" accepts "1234-5" but rejects "12345"
            // because of the length.
            valorFormatado = valorFormatado.Trim();
            if (valorFormatado.Length != mascara.Length)
                return false;
            for (int i = 0; i < mascara.Length; i++)
            {
                // '0' requires a digit under Char.IsNumber, which also accepts non-ASCII numeric
                // characters. '-' and '/' must appear literally. Any other mask character accepts
                // anything, so "1234/5" fails the mask "0000-0".
                if (mascara[i] == '0' && !Char.IsNumber(valorFormatado[i]))
                    return false;
                if (mascara[i] == '-' && valorFormatado[i] != '-')
                    return false;
                if (mascara[i] == '/' && valorFormatado[i] != '/')
                    return false;
            }
            return true;
        }
    }
}
