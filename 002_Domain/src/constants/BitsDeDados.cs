using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// Serial data bits.
    /// </summary>
    public class BitsDeDados
    {
        public const string Cinco = "5";
        public const string Seis = "6";
        public const string Sete = "7";
        public const string Oito = "8";

        /// <summary>
        /// Builds a new list on every read, so callers may change it freely.
        /// </summary>
        public static List<string> Valores
        {
            get
            {
                return new List<string>
                           {
                               Cinco,
                               Seis,
                               Sete,
                               Oito
                           };
            }
        }
    }
}
