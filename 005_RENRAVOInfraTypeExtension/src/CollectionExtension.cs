using System.Collections.Generic;

namespace RENRAVO.Infra.TypeExtension
{
    public static class CollectionExtension
    {
        public static string FromList<T>(this List<T> list, string separator)
        {
            return MyString.FromList(list, separator);
        }

        /// <summary>
        /// Reads a SQL Server rowversion (8 bytes, most significant first) as an int from its low
        /// four bytes, so later versions give larger numbers; null gives 0.
        /// </summary>
        public static int ConvertToInt(this byte[] bytes)
        {
            if (bytes == null)
            {
                return 0;
            }
            int result = 0;
            int inicio = bytes.Length > 4 ? bytes.Length - 4 : 0;
            for (int i = inicio; i < bytes.Length; i++)
            {
                result = unchecked((result << 8) | bytes[i]);
            }
            return result;
        }
    }
}
