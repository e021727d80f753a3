using System.Collections.Generic;

namespace RENRAVO.Infra.TypeExtension
{
    public static class StringSplitExtension
    {
        /// <summary>
        /// Cuts the text into consecutive pieces of at most length characters; an empty or null
        /// text gives a single empty piece.
        /// </summary>
        public static IEnumerable<string> Split(this string value, int length)
        {
            var partes = new List<string>();
            value = value ?? "";
            for (int i = 0; i < value.Length; i += length)
            {
                partes.Add(value.Substring(i, System.Math.Min(length, value.Length - i)));
            }
            if (partes.Count == 0)
            {
                partes.Add("");
            }
            return partes;
        }
    }
}
