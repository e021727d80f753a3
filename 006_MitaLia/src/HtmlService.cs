using System;
using System.Collections.Generic;
using System.Linq;
using CobreBemX;
using Domain.bo;
using BrinoVel;

namespace MitaLia
{
    /// <summary>Gera boletos em HTML</summary>
    public class HtmlService
    {
        /// <summary>Gera o HTML puro do boleto</summary>
        /// <param name="mensagem">Objeto com os parametros de configuração do ContaCorrente para operação</param>
        /// <returns>Retorna uma lista de strings que contêm o HTML</returns>
        public List<string> GeraBoletosHtml(Mensagem mensagem)
        {
            // Obtém o objeto com o conteúdo da mensagem
            if (mensagem.Conteudo.GetType() != typeof(List<BoletoBancario>))
                throw new Exception("Formato da mensagem desconhecido!");
            // Conteudo must be exactly List<BoletoBancario>, so a subclass is rejected. A null
            // Conteudo throws at GetType.
            List<BoletoBancario> boletos = mensagem.Conteudo as List<BoletoBancario>;

            // Trata a validação que chega da aplicação
            if (boletos == null || !boletos.Any())
                throw new Exception("Nenhum boleto a emitir!");

            // Cria o objeto ContaCorrentePlus.ContaCorrente
            var contaCorrente = new ContaCorrenteFactory().Cria(mensagem.Licenca, boletos);
            new BoletoFactory().CriaBoletos(contaCorrente, boletos);

            var boletosHtml = new List<string>();
            // This produces one HTML string per component document, in the order of boletos.
            for (int i = 0; i < contaCorrente.DocumentosCobranca.Count; i++)
            {
                // GeraHTMLBoleto is an indexed property, read here by document position.
                boletosHtml.Add(contaCorrente.GeraHTMLBoleto[i]);
            }
            
            return boletosHtml;
        }
    }
}
