using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// Serial parity, named as System.IO.Ports.Parity names it.
    /// </summary>
    public class Paridades
    {
        public const string None = "None";
        public const string Odd = "Odd";
        public const string Even = "Even";
        public const string Mark = "Mark";
        public const string Space = "Space";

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
                               Odd,
                               Even,
                               Mark,
                               Space
                           };
            }
        }
    }
}
