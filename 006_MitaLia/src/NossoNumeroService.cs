using System;
using System.Collections.Generic;
using System.Linq;
using BrinoVel;
using Domain.bo;

namespace MitaLia
{
    /// <summary>Calcula o nosso número</summary>
    public class NossoNumeroService
    {
        /// <summary>Calcula o nosso número dos boletos preenchidos no objeto</summary>
        /// <param name="mensagem">Objeto com os parametros de configuração do ContaCorrente para operação</param>
        /// <returns>Mensagem contendo o Nosso número calculado</returns>
        public List<BoletoBancario> GeraNossoNumero(Mensagem mensagem)
        {
            // Obtém o objeto com o conteúdo da mensagem
            if (mensagem.Conteudo.GetType() != typeof(List<BoletoBancario>))
                throw new Exception("Formato da mensagem desconhecido!");
            List<BoletoBancario> boletos = mensagem.Conteudo as List<BoletoBancario>;

            // Trata a validação que chega da aplicação
            if (boletos == null || !boletos.Any())
                throw new Exception("Nenhum boleto a calcular!");

            // Cria o objeto ContaCorrentePlus.ContaCorrente
            var contaCorrente = new ContaCorrenteFactory().Cria(mensagem.Licenca, boletos);
            // Documents are added in the order of boletos, so index i in the loop below maps back
            // to boletos[i]. CalcularDadosBoletos must run after they are added.
            new BoletoFactory().CriaBoletos(contaCorrente, boletos);

            // Calcula os dados dos Boletos, mais especificamente o Nosso Número
            contaCorrente.CalcularDadosBoletos();

            // Pega o valor calculado pelo componente e retorna a lista de boletos
            for (int i = 0; i < contaCorrente.DocumentosCobranca.Count; i++)
                (boletos[i]).NossoNumeroCompleto = contaCorrente.DocumentosCobranca[i].NossoNumero;
            // The same list received in the message is returned, with NossoNumeroCompleto now
            // filled in.
            return boletos;
        }
    }
}
