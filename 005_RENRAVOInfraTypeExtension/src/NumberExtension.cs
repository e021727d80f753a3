using System;

namespace RENRAVO.Infra.TypeExtension
{
    /// <summary>
    /// Extension methods on int and decimal. Formatting follows MyInteger.Formatted: the mask is
    /// applied with the current culture.
    /// </summary>
    public static class NumberExtension
    {
        public static string Formatted(this int number)
        {
            return MyInteger.Formatted(number);
        }

        public static string Formatted(this int number, string mask)
        {
            return MyInteger.Formatted(number, mask);
        }

        /// <summary>
        /// Formatted with two decimals and group separators, i.e. 5000.5 -> 5.000,50 in pt-BR.
        /// </summary>
        public static string Formatted(this decimal number)
        {
            return Formatted(number, "#,##0.00");
        }

        public static string Formatted(this decimal number, string mask)
        {
            if (mask == null || mask.Trim().Length == 0)
            {
                return number.ToString();
            }
            return String.Format("{0:" + mask + "}", number);
        }

        /// <summary>
        /// Cuts (does not round) the value to the given number of decimals: 1.2379 -> 1.23.
        /// </summary>
        public static decimal Truncate(this decimal value, int decimals)
        {
            decimal fator = 1;
            for (int i = 0; i < decimals; i++)
            {
                fator *= 10;
            }
            return Math.Truncate(value * fator) / fator;
        }

        /// <summary>
        /// The text repeated this many times, e.g. 7.Repeat(" ") gives seven spaces.
        /// </summary>
        public static string Repeat(this int count, string text)
        {
            return MyString.Repeat(count, text);
        }

        /// <summary>
        /// The last day of this month (1-12) of the given year.
        /// </summary>
        public static DateTime UltimoDiaDoMes(this int mes, int ano)
        {
            return MyDate.UltimoDiaDoMes(mes, ano);
        }
    }
}
