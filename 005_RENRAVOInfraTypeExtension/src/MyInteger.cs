using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;

namespace RENRAVO.Infra.TypeExtension
{
    public class MyInteger
    {
        public static bool IsPositive(string numberAsString)
        {
            // Any character other than a digit or '.' fails the check. An empty string passes, and
            // null throws.
            Regex regex = new Regex("[^0-9.]");
            return !regex.IsMatch(numberAsString);
        }
        public static int FromString(string numberAsString)
        {
            int x;
            // On failure TryParse leaves x at 0, so null, empty or unreadable text returns 0. The
            // current culture applies and group separators are not allowed.
            int.TryParse(numberAsString, out x);
            return x;
        }

        /// <summary>
        /// Parse a string type
        /// </summary>
        /// <param name="value">the value string</param>
        /// <param name="culture">The culture</param>
        public static int Parse(string value, CultureInfo culture)
        {
            int valueAsInt;
            // Only digits and group separators are accepted: a sign, surrounding spaces or a
            // decimal point make the parse fail, so "-5" and " 5" give 0. In pt-BR "5.000" reads
            // as 5000.
            bool isParse = int.TryParse(value, NumberStyles.AllowThousands, culture, out valueAsInt);
            if (!isParse)
            {
                return 0; 
            }
            return valueAsInt;
        }

        /// <summary>
        /// Parse a string type
        /// </summary>
        /// <param name="value">the value string</param>
        public static int Parse(string value)
        {
            return Parse(value, new System.Globalization.CultureInfo("pt-BR"));
        }

        /// <summary>
        /// Parse a string type
        /// </summary>
        /// <param name="value">the value string</param>
        /// <param name="culture">The culture</param>
        public static int? ParseNull(string value, CultureInfo culture)
        {
            int valueAsInt;
            bool isParse = int.TryParse(value, NumberStyles.AllowThousands, culture, out valueAsInt);
            if (!isParse)
            {
                return null;
            }
            return valueAsInt;
        }

        /// <summary>
        /// Parse a string type
        /// </summary>
        /// <param name="value">the value string</param>
        public static int? ParseNull(string value)
        {
            return ParseNull(value, new System.Globalization.CultureInfo("pt-BR"));
        }

        /// <summary>
        /// Formatted to pt-BR number, i.e.: 5000 -> 5.000
        /// </summary>
        /// <param name="number">the number</param>
        public static string Formatted(int number)
        {
                        return Formatted(number, "#,##0");
        }
        /// <summary>
        /// Formatted to pt-BR number, i.e.: 5000 -> 5.000
        /// </summary>
        /// <param name="number">the number</param>
        public static string Formatted(long number)
        {
                        return Formatted(number, "#,##0");
        }

        /// <summary>
        /// Formatted to pt-BR number, i.e.: 5000 -> 5.000
        /// </summary>
        /// <param name="number">the number</param>
        public static string Formatted(int? number)
        {
            if (!number.HasValue)
            {
                // A missing value becomes an empty string rather than "0".
                return "";
            }
            return Formatted(number.Value, "#,##0");
        }


        /// <summary>
        /// Formatted to a mask, i.e.: number 5648-> 5.648 and maks = #,##0
        /// </summary>
        /// <param name="number">to be formatted</param>
        /// <param name="mask">to how to format the number</param>
        /// <seealso cref="IsValidMask"/>
        public static string Formatted(int number, string mask)
        {
            if (mask == null || mask.Trim().Length == 0)
            {
                return number.ToString();
            }
            // The group separator comes from the current culture, so 5000 gives "5.000" only under
            // pt-BR. A mask holding '{' or '}' can make String.Format throw.
            return String.Format("{0:" + mask + "}", number);
        }

        /// <summary>
        /// Formatted to a mask, i.e.: number 5648-> 5.648 and maks = #,##0
        /// </summary>
        /// <param name="number">to be formatted</param>
        /// <param name="mask">to how to format the number</param>
        /// <seealso cref="IsValidMask"/>
        public static string Formatted(long number, string mask)
        {
            if (mask == null || mask.Trim().Length == 0)
            {
                return number.ToString();
            }
            return String.Format("{0:" + mask + "}", number);
        }

        /// <summary>
        /// Test if a mask is valid, in other words, is made
        /// with the characters '#', '0' and '.'
        /// </summary>
        /// <param name="mask">mask to be tested</param>
        public static bool IsValidMask(string mask)
        {
            List<char> validChars = new List<char>() { '#', '0', '.' };
            // A null mask throws, and an empty mask counts as valid.
            foreach (char ch in mask.ToCharArray())
            {
                if (!validChars.Contains(ch))
                {
                    return false;
                }
            }
            return true;
        }

        public static int Min(int i1, int i2)
        {
            if (i1 < i2)
                return i1;
            else
                return i2;
        }

        public static int ToInt(object value)
        {
            if (value == null)
            {
                return 0;
            }
            try
            {
                // Any exception, including overflow from Convert.ToInt32, becomes 0.
                return Convert.ToInt32(MyDecimal.Parse(value.ToString().Trim(), CultureInfo.CurrentCulture));
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static int? ToNulableInt(object value)
        {
            if (value == null)
            {
                return null;
            }
            try
            {
                // Returning null on any failure lets callers tell bad input apart from a real 0.
                return Convert.ToInt32(MyDecimal.Parse(value.ToString().Trim(), CultureInfo.CurrentCulture));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool IsInteger(string s)
        {
            try
            {
                // Convert.ToInt32 of a null string gives 0, so null counts as an integer. Leading
                // or trailing spaces and a sign are allowed.
                Convert.ToInt32(s);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static int Compare(object value1, object value2)
        {
            int v1 = ToInt(value1);
            int v2 = ToInt(value2);

            // Only the sign of the result matters for ordering. Null or unreadable values count as
            // 0.
            return v1 - v2;
        }

    }
}
