using System;
using System.Collections.Generic;
using System.Text;

namespace RENRAVO.Infra.TypeExtension
{
    public class MyString
    {
        /// <summary>
        /// Joins the items' texts with the separator (", " when none is given).
        /// </summary>
        public static string FromList<T>(List<T> list, string separator = ", ")
        {
            if (list == null)
            {
                return string.Empty;
            }
            return string.Join(separator, list);
        }

        public static string FromArray<T>(T[] array, string separator)
        {
            if (array == null)
            {
                return string.Empty;
            }
            return string.Join(separator, array);
        }

        public static string Spaces(int count)
        {
            return Repeat(count, " ");
        }

        /// <summary>
        /// The text repeated count times; zero or a negative count gives an empty string.
        /// </summary>
        public static string Repeat(int count, string text)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                sb.Append(text);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Cuts the text to at most maxLength characters; null stays null.
        /// </summary>
        public static string LimitLength(string value, int maxLength)
        {
            if (value == null || value.Length <= maxLength)
            {
                return value;
            }
            return value.Substring(0, maxLength);
        }
    }
}
