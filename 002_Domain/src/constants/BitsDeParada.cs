using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// Serial stop bits.
    /// </summary>
    public class BitsDeParada
    {
        public const string Um = "1";
        public const string UmEMeio = "1,5";
        public const string Dois = "2";

        /// <summary>
        /// Builds a new list on every read, so callers may change it freely.
        /// </summary>
        public static List<string> Valores
        {
            get
            {
                return new List<string>
                           {
                               Um,
                               UmEMeio,
                               Dois
                           };
            }
        }
    }
}
