/*
 * Returns a new active Balanca preset for serial communication on COM1, with every line setting
 * held as text (rate "4.800", 8 data bits, no parity, 2 stop bits, no flow control, reading by
 * line) and an empty list of authorized user ids.
 */
using Domain.bo;
using System.Collections.Generic;

namespace Domain.factory {
    public class BalancaFactory {
        public Balanca Cria() {
            return new Balanca {
                Ativa = true,
                Comunicacao = "Serial",
                Porta = "COM1",
                TaxaDeTransmissao = "4.800",
                BitsDeDados = "8",
                Paridade = "None",
                BitsDeParada = "2",
                ControleDeFluxo = "None",
                PadraoDeLeitura = "Linha",
                IdsUsuariosAutorizados = new List<int>() 
            };
        }
    }
}
