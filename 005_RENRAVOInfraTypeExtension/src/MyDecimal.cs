/*
 * Converts text to decimal: Parse throws on text it cannot read, while ToDecimal turns null or
 * unreadable input into 0.
 */
using System;
using System.Globalization;

namespace RENRAVO.Infra.TypeExtension
{
    public class MyDecimal
    {
        public static decimal Parse(string value, CultureInfo culture)
        {
            return decimal.Parse(value, NumberStyles.Number, culture);
        }

        public static decimal ToDecimal(object value)
        {
            if (value == null)
            {
                return 0;
            }
            decimal result;
            // On failure TryParse leaves result at 0; in pt-BR "1.234,5" gives 1234.5.
            decimal.TryParse(value.ToString().Trim(), NumberStyles.Number, new CultureInfo("pt-BR"), out result);
            return result;
        }
    }
}
