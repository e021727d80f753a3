/*
 * Defines the two directions of a financial movement, entry and exit, as upper-case codes;
 * Naturezas returns a fresh two-item list of them on each read.
 */
using System.Collections.Generic;

namespace Domain.constants
{
    public class NaturezaDeMovimentacaoFinanceira
    {
        public const string Entrada = "ENTRADA";
        public const string Saida = "SAIDA";

        public static List<string> Naturezas
        {
            get
            {
                return new List<string>
                           {
                               Entrada,
                               Saida,
                           };
            }
        }
    }
}
