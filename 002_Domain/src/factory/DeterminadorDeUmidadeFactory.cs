/*
 * Supplies default serial-port settings for a DeterminadorDeUmidadeBO, with every setting held as
 * a string.
 */
using Domain.bo;

namespace Domain.factory
{
    public class DeterminadorDeUmidadeFactory
    {
        public DeterminadorDeUmidadeBO CriaDeterminadorDefault()
        {
            // Because every setting is a string, TaxaDeTransmissao holds the text "2.400" rather
            // than a number; each call returns a new object whose fields the caller may change.
            return new DeterminadorDeUmidadeBO()
                                                {
                                                    Porta = "COM6",
                                                    TaxaDeTransmissao = "2.400",
                                                    Paridade = "None",
                                                    BitsDeDados = "8",
                                                    BitsDeParada = "1",
                                                    ControleDeFluxo = "Hardware"
                                                };
        }
    }
}
