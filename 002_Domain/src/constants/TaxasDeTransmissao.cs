using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// Serial baud rates, written with the thousands separator as the screens show them ("4.800").
    /// </summary>
    public class TaxasDeTransmissao
    {
        public const string T110 = "110";
        public const string T300 = "300";
        public const string T600 = "600";
        public const string T1200 = "1.200";
        public const string T2400 = "2.400";
        public const string T4800 = "4.800";
        public const string T9600 = "9.600";
        public const string T14400 = "14.400";
        public const string T19200 = "19.200";
        public const string T38400 = "38.400";
        public const string T57600 = "57.600";
        public const string T115200 = "115.200";

        /// <summary>
        /// Builds a new list on every read, so callers may change it freely.
        /// </summary>
        public static List<string> Valores
        {
            get
            {
                return new List<string>
                           {
                               T110,
                               T300,
                               T600,
                               T1200,
                               T2400,
                               T4800,
                               T9600,
                               T14400,
                               T19200,
                               T38400,
                               T57600,
                               T115200
                           };
            }
        }
    }
}
