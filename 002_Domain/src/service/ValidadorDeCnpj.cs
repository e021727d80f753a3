/*
 * Checks a CNPJ string by its two check digits. Valida creates an instance and calls valida, which
 * removes '.', '-' and '/' and requires 14 characters. It computes the first digit from the first
 * twelve characters with weights 5..2 then 9..2, and the second from those thirteen with weights
 * 6..2 then 9..2. Finally, it compares both digits with the end of the string.
 */
using System;

namespace Domain.service
{
    public class ValidadorDeCnpj
    {
        public static bool Valida(string cnpj)
        {
            return new ValidadorDeCnpj().valida(cnpj);
        }

        private bool valida(string cnpj)
        {
            int[] multiplicador1 = new int[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            int[] multiplicador2 = new int[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            int soma;
            int resto;
            string digito;
            string tempCnpj;

            // A null input throws here. Any non-digit left after the removals makes int.Parse
            // throw FormatException instead of returning false.
            cnpj = cnpj.Trim();
            cnpj = cnpj.Replace(".", "").Replace("-", "").Replace("/", "");
            
            if (cnpj.Length != 14)
            {
                return false;
            }

            tempCnpj = cnpj.Substring(0, 12);
            soma = 0;

            for (int i = 0; i < 12; i++)
            {
                soma += int.Parse(tempCnpj[i].ToString()) * multiplicador1[i];
            }

            // A remainder below 2 gives digit 0, otherwise 11 minus the remainder. For example,
            // sum 100 leaves remainder 1, giving digit 0; sum 105 leaves 6, giving digit 5.
            resto = (soma % 11);

            if (resto < 2)
            {
                resto = 0;
            }
            else
            {
                resto = 11 - resto;
            }

            digito = resto.ToString();
            tempCnpj = tempCnpj + digito;
            soma = 0;

            for (int i = 0; i < 13; i++)
            {
                soma += int.Parse(tempCnpj[i].ToString()) * multiplicador2[i];
            }

            resto = (soma % 11);

            if (resto < 2)
            {
                resto = 0;
            }
            else
            {
                resto = 11 - resto;
            }

            digito = digito + resto;

            return cnpj.EndsWith(digito);
        }
    }
}
