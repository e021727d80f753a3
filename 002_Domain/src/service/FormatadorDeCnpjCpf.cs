/*
 * Formats a digit string as CNPJ or CPF by its length, and strips formatting back down to digits.
 */
using System;
using System.Text.RegularExpressions;
using RENRAVO.Infra.TypeExtension;

namespace Domain.service
{
    public class FormatadorDeCnpjCpf
    {
        public String Formata(String cnpjCpf)
        {
            if (cnpjCpf == null)
            {
                return String.Empty;
            }

            if (cnpjCpf.Length == 14)
            {
                return formataCnpj(cnpjCpf);
            }
            if (cnpjCpf.Length == 11)
            {
                return formataCpf(cnpjCpf);
            }

            // Only lengths 14 and 11 get a mask. An already formatted CNPJ has 18 characters and
            // comes back unchanged.
            return cnpjCpf;
        }

        public String RemoveFormatacao(String cnpjCpf)
        {
            // A null argument makes Regex.Replace throw ArgumentNullException, unlike Formata,
            // which returns an empty string.
            Regex re = new Regex(@"[^\d]");
            return re.Replace(cnpjCpf, "");
        }

        private String formataCnpj(String cnpj)
        {
            return cnpj.Formatted(@"##.###.###/####-##");
        }

        private String formataCpf(String cpf)
        {
            return cpf.Formatted(@"###.###.###-##");
        }
    }
}
