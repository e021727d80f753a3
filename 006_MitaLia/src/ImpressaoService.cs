using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using BrinoVel;

namespace MitaLia
{
    /// <summary>Insere código de barras e chama impressão</summary>
    public class ImpressaoService
    {
        /// <summary>Insere o código de barras no boleto e abre janela de impressão</summary>
        /// <param name="mensagem">Objeto com os parametros de configuração do ContaCorrente para operação e seus respectivos boletos</param>
        /// <returns>string de sucesso</returns>
        public string ImprimeBoletos(Mensagem mensagem)
        {
            // Obtém o objeto com o conteúdo da mensagem
            if (mensagem.Conteudo.GetType() != typeof(List<BoletoBancario>))
                throw new Exception("Formato da mensagem desconhecido!");
            // The exact type check above guarantees this cast succeeds. A null Conteudo has
            // already thrown at GetType.
            List<BoletoBancario> boletos = (List<BoletoBancario>)mensagem.Conteudo;

            // Trata a validação que chega da aplicação
            if (boletos == null || !boletos.Any()) 
                throw new Exception("Nenhum boleto a imprimir!");

            // Cria o objeto ContaCorrentePlus.ContaCorrente e BoletoBancario
            var contaCorrente = new ContaCorrenteFactory().Cria(mensagem.Licenca, boletos);
            new BoletoFactory().CriaBoletos(contaCorrente, boletos);

            // Printing goes out without a preview. "Sucesso" is returned only if this call does
            // not throw.
            contaCorrente.ImprimeBoletosSemPreview();

            // Retorna o objeto com o conteúdo da mensagem
            return "Sucesso";
        }
    }
}
