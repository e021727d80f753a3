/*
 * Provides string helpers: an MD5 hex digest, a reversible byte-wise XOR scheme with a rolling
 * 16-bit key, and random hex keys.
 */
using System.Text;
using System.Security.Cryptography;
using System;

namespace BusinessObjects.service
{
	public class CryptografyProvider
	{
		public static string asMD5(string password)
		{
			var md5CryptoService = new MD5CryptoServiceProvider();
			var passwordBytes = Encoding.UTF8.GetBytes(password);
			passwordBytes = md5CryptoService.ComputeHash(passwordBytes);
			var stringBuilder = new StringBuilder();
			foreach (var b in passwordBytes)
			{
				// Two lowercase hex digits per byte, so a 16-byte MD5 hash yields 32 characters.
				stringBuilder.Append(b.ToString("x2").ToLower());
			}
			return stringBuilder.ToString();
		}
		public static string AsClientDelphi(string s)
		{
			ushort key = 0x4a5d;
			string resultStr = "";
			var defaultWestern = Encoding.GetEncoding(1252);
			var uniStr = Encoding.Unicode.GetBytes(s);
			var codigoAsciiWesternIso8859 = Encoding.Convert(Encoding.Unicode, defaultWestern, uniStr);
			foreach (var rawChar in codigoAsciiWesternIso8859)
			{
				// Each byte is XORed with the key's high byte, then the key advances from the
				// output byte, so DecryptAsDelphi must replay the same sequence from the same
				// start value.
				var encMask = (byte)(rawChar ^ (key >> 8));
				key = (ushort)((encMask + key) * 0x13A + 0x274);
				resultStr += encMask.ToString("X2");
			}
			return resultStr;
		}
		public static string DecryptAsDelphi(string s,out bool encrypt)
		{
			encrypt = true;
			ushort key = 0x4a5d;
			string resultStr = "";
			for (int i = 0; i < (s.Length / 2); i++)
			{
				// Reads pairs at offsets 0, 2, 4 and so on; an odd trailing character is ignored.
				int hexIndex = (i == 0) ? 0 : 2 * i;
				byte encMask;
				try
				{
					encMask = (byte)Convert.ToInt32(s.Substring(hexIndex, 2), 16);
				}
				catch
				{
					// A non-hex pair still advances the key as byte 0 and flags the input as not
					// encrypted.
					encMask = 0;
					encrypt = false;
				}
				resultStr += (char)(byte)((encMask) ^ (key >> 8));
				key = (ushort)((encMask + key) * 0x13A + 0x274);
			}
			return resultStr;
		}

        public static string CreateKey(int numBytes)
        {
            RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();
            byte[] randomBytes = new byte[numBytes];
            provider.GetBytes(randomBytes);
            // Output has two uppercase hex characters per byte, e.g. 16 bytes give 32 characters.
            return BytesToHexString(randomBytes);
        }

        private static string BytesToHexString(byte[] bytes)
        {
            var sb = new StringBuilder(64);
            foreach (byte b in bytes)
                sb.Append(string.Format("{0:X2}", b));
            return sb.ToString();
        }
	}
}
