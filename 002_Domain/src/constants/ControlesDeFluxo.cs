using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// Serial flow control.
    /// </summary>
    public class ControlesDeFluxo
    {
        public const string None = "None";
        public const string Hardware = "Hardware";
        public const string Software = "Software";

        /// <summary>
        /// Builds a new list on every read, so callers may change it freely.
        /// </summary>
        public static List<string> Valores
        {
            get
            {
                return new List<string>
                           {
                               None,
                               Hardware,
                               Software
                           };
            }
        }
    }
}
