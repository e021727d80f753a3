/*
 * Pulls up to seven digits that follow a four-space marker, from either a string or a raw byte
 * array. Both overloads find the marker, copy fixed offsets after it and strip every non-digit.
 * They return an empty string when the input is null, too short, or has no marker or one out of
 * range.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace Domain.service
{
    public class EPMParser
    {
        public string Parse(string conteudo)
        {
            if (conteudo == null)
            {
                return string.Empty;
            }

            if (conteudo.Length < 11)
            {
                return string.Empty;
            }

            var targetchars = new [] {' ', ' ', ' ', ' '};
            var target = new string(targetchars);

            var index = conteudo.IndexOf(target);

            // The marker must start within the first 12 characters and leave 11 characters from
            // its start. For example, a marker at index 3 reads positions 7 through 13.
            if (index == -1 || index > 11 || index + 11 > conteudo.Length)
            {
                return string.Empty;
            }

            var cnpj = string.Empty;

            cnpj += conteudo.ElementAt(index + 4);
            cnpj += conteudo.ElementAt(index + 5);
            cnpj += conteudo.ElementAt(index + 6);
            cnpj += conteudo.ElementAt(index + 7);
            cnpj += conteudo.ElementAt(index + 8);
            cnpj += conteudo.ElementAt(index + 9);
            cnpj += conteudo.ElementAt(index + 10);

            return Regex.Replace(cnpj, @"[^\d]", "");
        }

        public string Parse(byte[] conteudo)
        {
            if (conteudo == null)
            {
                return string.Empty;
            }

            if (conteudo.Length < 22)
            {
                return string.Empty;
            }

            // The byte marker is a carriage return followed by four spaces, each space preceded by
            // a zero byte.
            var targetchars = new char[] {'\r', '\0', ' ', '\0', ' ', '\0', ' ', '\0', ' '};
            var target = targetchars.Select(c => (byte)c).ToArray();

            var index = indexOf(conteudo, target);

            // Offsets 10 to 22 step by two, so every second byte after the marker is taken and the
            // bytes between are skipped. This check keeps index + 22 inside the array.
            if (index == -1 || index + 23 > conteudo.Length)
            {
                return string.Empty;
            }

            var cnpj = string.Empty;

            cnpj += (char)conteudo.ElementAt(index + 10);
            cnpj += (char)conteudo.ElementAt(index + 12);
            cnpj += (char)conteudo.ElementAt(index + 14);
            cnpj += (char)conteudo.ElementAt(index + 16);
            cnpj += (char)conteudo.ElementAt(index + 18);
            cnpj += (char)conteudo.ElementAt(index + 20);
            cnpj += (char)conteudo.ElementAt(index + 22);

            return Regex.Replace(cnpj, @"[^\d]", "");
        }

        /// <summary>
        /// Searches left to right and returns the first offset where needle matches, or -1 when it
        /// never matches or is longer than haystack.
        /// </summary>
        private int indexOf(byte[] haystack, byte[] needle)
        {
            for (int i = 0; i <= haystack.Length - needle.Length; i++)
            {
                if (match(haystack, needle, i))
                {
                    return i;
                }
            }

            return -1;
        }

        private bool match(byte[] haystack, byte[] needle, int start)
        {
            if (needle.Length + start > haystack.Length)
            {
                return false;
            }

            for (int i = 0; i < needle.Length; i++)
            {
                if (needle[i] != haystack[i + start])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
