/*
 * Checks a CPF string by its two check digits. Valida creates an instance and calls valida, which
 * removes '.' and '-' and requires 11 characters. It derives the first digit from nine characters
 * weighted 10..2, and the second from those ten weighted 11..2. Each remainder below 2 becomes 0,
 * otherwise 11 minus the remainder.
 */
using System;

namespace Domain.service
{
    public class ValidadorDeCpf
    {
        public static bool Valida(string cpf)
        {
            return new ValidadorDeCpf().valida(cpf);    
        }

        private bool valida(string cpf)
        {
            int[] multiplicador1 = new int[9] {10, 9, 8, 7, 6, 5, 4, 3, 2 };
            int[] multiplicador2 = new int[10] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 };
            int soma;
            int resto;
            string digito;
            string tempCpf;

            cpf = cpf.Trim();
            // Only '.' and '-' are removed, so a '/' or any other non-digit reaches int.Parse and
            // throws FormatException. A null input throws one line earlier.
            cpf = cpf.Replace(".", "").Replace("-", "");
            
            if (cpf.Length != 11)
            {
                return false;
            }

            tempCpf = cpf.Substring(0, 9);
            soma = 0;

            for(int i = 0 ; i < 9 ; i++)
            {
                soma += int.Parse(tempCpf[i].ToString()) * multiplicador1[i];
            }

            // Worked example for 123456789: the weighted sum is 210, remainder 1, so the digit is
            // 0. Then 1234567890 weighted 11..2 sums to 255, remainder 2, so the digit is 9.
            // Therefore 12345678909 passes.
            resto = soma % 11;

            if (resto < 2)
            {
                resto = 0;
            }
            else
            {
                resto = 11 - resto;
            }

            digito = resto.ToString();
            tempCpf = tempCpf + digito;
            soma = 0;

            for (int i = 0; i < 10; i++)
            {
                soma += int.Parse(tempCpf[i].ToString()) * multiplicador2[i];
            }

            resto = soma % 11;

            if (resto < 2)
            {
                resto = 0;
            }
            else
            {
                resto = 11 - resto;
            }

            digito = digito + resto;

            return cpf.EndsWith(digito);
        }
    }
}
