/*
 * Computes check digits for numeric strings from weighted digit sums under modulus 10 or 11. Both
 * methods reject null, empty, over-50-digit or non-numeric input with a plain Exception, after
 * first stripping non-digit characters. They then pair the reversed digits with a fixed weight
 * string, so the rightmost digit always gets the first weight.
 */
using System;
using RENRAVO.Infra.TypeExtension;

namespace Domain.service
{
    public class CalculadorDeDigitoVerificador
    {
        /// <summary>
        /// Weights alternate 2 and 1 starting from the rightmost digit. Their 50 characters match
        /// the length limit checked below.
        /// </summary>
        private const string coeficientesModulo10 = "21212121212121212121212121212121212121212121212121";
        /// <summary>
        /// Weights cycle from 2 through 9 starting from the rightmost digit.
        /// </summary>
        private const string coeficientesModulo11 = "23456789234567892345678923456789234567892345678923";

        public int CalculaDVModulo10(string valor)
        {
            if (valor == null)
                throw new Exception("Base de cálculo do dígito verificador nula!");

            if (valor.Length == 0)
                throw new Exception("Base de cálculo do dígito verificador vazia!");

            var strBase = valor.RemoveNonNumericChars();
            if (strBase.Length > 50)
                throw new Exception("Base de cálculo do dígito verificador acima do limite de 50 dígitos!");

            if (!strBase.IsNumeric())
                throw new Exception("Base de cálculo do dígito verificador não numérica!");

            // Reversing the digits lets index i pick the weight for the i-th digit from the right.
            var valorInvertido = strBase.Reverse();
            var soma = 0;
            int i;
            int result;

            for (i = 0; i < valorInvertido.Length; i++)
            {
                result = (int)char.GetNumericValue(valorInvertido[i]) * (int)char.GetNumericValue(coeficientesModulo10[i]);
                if (result > 9)
                {
                    // A product above 9 is replaced by the sum of its two digits, e.g. 8 × 2 = 16
                    // counts as 1 + 6 = 7.
                    result = ((((result) + "").PadLeft(2, '0') + "").Left(1) + "").ToInt() + ((((result) + "").PadLeft(2, '0') + "").Right(1) + "").ToInt();
                }
                soma += result;
            }
            // For "12": the reversed digits "21" with weights 2 and 1 give 4 + 1 = 5, the
            // remainder is 5, and the result is 10 - 5 = 5.
            var resto = soma % 10;

            return 10 - resto;
        }

        public int CalculaDVModulo11(string valor)
        {
            if (valor == null)
                throw new Exception("Base de cálculo do dígito verificador nula!");

            if (valor.Length == 0)
                throw new Exception("Base de cálculo do dígito verificador vazia!");

            var strBase = valor.RemoveNonNumericChars();
            if (strBase.Length > 50)
                throw new Exception("Base de cálculo do dígito verificador acima do limite de 50 dígitos!");

            if (!strBase.IsNumeric())
                throw new Exception("Base de cálculo do dígito verificador não numérica!");

            var valorInvertido = strBase.Reverse();
            var soma = 0;
            int i;
            int result;

            for (i = 0; i < valorInvertido.Length; i++)
            {
                result = (int)char.GetNumericValue(valorInvertido[i]) * (int)char.GetNumericValue(coeficientesModulo11[i]);
                soma += result;
            }
            // For "12": the reversed digits "21" with weights 2 and 3 give 4 + 3 = 7, the
            // remainder is 7, and the result is 11 - 7 = 4.
            var resto = soma % 11;

            return 11 - resto;
        }
    }
}
