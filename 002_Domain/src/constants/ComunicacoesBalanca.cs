using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// Ways a scale can be connected. Balanca.Valida checks the port settings of "Serial" and the
    /// address of "TCP-IP".
    /// </summary>
    public class ComunicacoesBalanca
    {
        public const string Serial = "Serial";
        public const string TcpIp = "TCP-IP";

        /// <summary>
        /// Builds a new list on every read, so callers may change it freely.
        /// </summary>
        public static List<string> Valores
        {
            get
            {
                return new List<string>
                           {
                               Serial,
                               TcpIp
                           };
            }
        }
    }
}
