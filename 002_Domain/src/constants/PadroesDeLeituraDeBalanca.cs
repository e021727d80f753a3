using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// How a scale's readings are taken from its output.
    /// </summary>
    public class PadroesDeLeituraDeBalanca
    {
        public const string Linha = "Linha";

        /// <summary>
        /// Builds a new list on every read, so callers may change it freely.
        /// </summary>
        public static List<string> Padroes
        {
            get
            {
                return new List<string>
                           {
                               Linha
                           };
            }
        }
    }
}
