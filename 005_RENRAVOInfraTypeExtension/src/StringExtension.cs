using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace RENRAVO.Infra.TypeExtension
{
    /// <summary>
    /// Extension methods on string and string[]. The conversions follow MyInteger, MyDecimal and
    /// MyDate: unreadable text gives 0 (or null, or DateTime.MinValue) instead of throwing.
    /// </summary>
    public static class StringExtension
    {
        public static int ToInt(this string value)
        {
            return MyInteger.ToInt(value);
        }

        public static int? ToNulableInt(this string value)
        {
            return MyInteger.ToNulableInt(value);
        }

        public static long ToLong(this string value)
        {
            if (value == null)
            {
                return 0;
            }
            try
            {
                return Convert.ToInt64(MyDecimal.Parse(value.Trim(), CultureInfo.CurrentCulture));
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static decimal ToDecimal(this string value)
        {
            return MyDecimal.ToDecimal(value);
        }

        public static DateTime ToDateTime(this string value)
        {
            return MyDate.ToDateTime(value);
        }

        public static DateTime? FromString(this string value)
        {
            return MyDate.FromString(value);
        }

        public static DateTime FormatAndParse(this string value)
        {
            return MyDate.FormatAndParse(value);
        }

        /// <summary>
        /// Reads a comma (or semicolon) separated list of integers, e.g. "1,2,3"; null gives an
        /// empty list and blank items are skipped.
        /// </summary>
        public static List<int> ToIntList(this string value)
        {
            return value.ToList().Select(MyInteger.ToInt).ToList();
        }

        /// <summary>
        /// Splits a comma (or semicolon) separated text into its trimmed items; null gives an
        /// empty list and blank items are skipped.
        /// </summary>
        public static List<string> ToList(this string value)
        {
            if (value == null)
            {
                return new List<string>();
            }
            return value.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => s.Trim())
                        .Where(s => s.Length > 0)
                        .ToList();
        }

        /// <summary>
        /// Reads a decimal written with a point as decimal separator, as in NF-e XML
        /// ("1234.56"); null or empty text gives 0.
        /// </summary>
        public static decimal ConvertToDecimal(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return 0;
            }
            return decimal.Parse(value.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "true"/"false" in any case, and "1", "S", "SIM" for true; anything else is false.
        /// </summary>
        public static bool ConvertToBoolean(this string value)
        {
            if (value == null)
            {
                return false;
            }
            string texto = value.Trim();
            bool result;
            if (bool.TryParse(texto, out result))
            {
                return result;
            }
            texto = texto.ToUpper();
            return texto == "1" || texto == "S" || texto == "SIM";
        }

        public static string Truncate(this string value, int maxLength)
        {
            return MyString.LimitLength(value, maxLength);
        }

        public static string LimitLength(this string value, int maxLength)
        {
            return MyString.LimitLength(value, maxLength);
        }

        /// <summary>
        /// The first length characters, or the whole text when shorter.
        /// </summary>
        public static string Left(this string value, int length)
        {
            if (value == null || value.Length <= length)
            {
                return value;
            }
            return value.Substring(0, length);
        }

        /// <summary>
        /// The last length characters, or the whole text when shorter.
        /// </summary>
        public static string Right(this string value, int length)
        {
            if (value == null || value.Length <= length)
            {
                return value;
            }
            return value.Substring(value.Length - length);
        }

        /// <summary>
        /// The characters in reverse order ("123" gives "321").
        /// </summary>
        public static string Reverse(this string value)
        {
            if (value == null)
            {
                return null;
            }
            char[] chars = value.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        /// <summary>
        /// The text without its last count characters ("123456-7" less 1 gives "123456-").
        /// </summary>
        public static string RemoveRight(this string value, int count)
        {
            if (value == null)
            {
                return null;
            }
            if (value.Length <= count)
            {
                return string.Empty;
            }
            return value.Substring(0, value.Length - count);
        }

        /// <summary>
        /// Appends the filler until the text is length characters long.
        /// </summary>
        public static string Complete(this string value, int length, string filler)
        {
            var sb = new StringBuilder(value ?? string.Empty);
            while (sb.Length < length && !string.IsNullOrEmpty(filler))
            {
                sb.Append(filler);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Upper-cases the first character ("jan" gives "Jan").
        /// </summary>
        public static string Capitalize(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return char.ToUpper(value[0]) + value.Substring(1);
        }

        /// <summary>
        /// Places the characters of the text on the '#' positions of the mask, keeping the other
        /// mask characters: "12345678000190" with "##.###.###/####-##" gives
        /// "12.345.678/0001-90". Output stops when the text or the mask runs out; null gives an
        /// empty string.
        /// </summary>
        public static string Formatted(this string value, string mask)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            var sb = new StringBuilder();
            int i = 0;
            foreach (char m in mask)
            {
                if (i >= value.Length)
                {
                    break;
                }
                if (m == '#')
                {
                    sb.Append(value[i++]);
                }
                else
                {
                    sb.Append(m);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Drops the formatting characters (points, dashes, slashes, spaces...), keeping letters
        /// and digits; null gives an empty string.
        /// </summary>
        public static string Unformatted(this string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return new string(value.Where(char.IsLetterOrDigit).ToArray());
        }

        public static string RemoveNonNumericChars(this string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return new string(value.Where(c => c >= '0' && c <= '9').ToArray());
        }

        public static bool IsInt(this string value)
        {
            int result;
            return int.TryParse(value, out result);
        }

        /// <summary>
        /// True when the text is not empty and holds only the digits 0-9.
        /// </summary>
        public static bool IsNumber(this string value)
        {
            return !string.IsNullOrEmpty(value) && value.All(c => c >= '0' && c <= '9');
        }

        /// <summary>
        /// Same as IsNumber: any length of digits (a barcode line is longer than any numeric type).
        /// </summary>
        public static bool IsNumeric(this string value)
        {
            return value.IsNumber();
        }

        public static string FromArray(this string[] array, string separator)
        {
            return MyString.FromArray(array, separator);
        }
    }
}
