/*
 * Lists every number made by putting 0 through 9 in place of one digit of the input. The input
 * itself is included and duplicates are removed, with the first occurrence kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Domain.service
{
    public class GeradorDeNumerosSemelhantes
    {
        public List<int> Gera(int numero)
        {
            var retorno = new List<int>();

            if (numero == 0)
            {
                return retorno;
            }

            var digitos = numero.ToString();

            for (int i = 0; i < digitos.Length; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    var possibilidade = new StringBuilder(digitos);
                    possibilidade[i] = j.ToString()[0];
                    // A replacement that overflows int, such as a leading 3 in 2147483647, is
                    // skipped. A leading zero parses to a shorter number, so 12 yields 2 among its
                    // results.
                    if (!int.TryParse(possibilidade.ToString(), out var numeroSemelhante))
                    {
                        continue;
                    }

                    retorno.Add(numeroSemelhante);
                }
            }

            return retorno.Distinct().ToList();
        }
    }
}
