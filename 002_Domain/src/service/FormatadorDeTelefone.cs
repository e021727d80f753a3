/*
 * Puts a mask on a trimmed phone number of 10 or 11 characters. Other lengths come back trimmed
 * but unformatted, and null comes back empty.
 */
using RENRAVO.Infra.TypeExtension;

namespace Domain.service
{
    public class FormatadorDeTelefone
    {
        public string Formata(string telefone)
        {
            if (telefone == null)
            {
                return string.Empty;
            }

            telefone = telefone.Trim();

            if (telefone.Length == 10)
            {
                return telefone.Formatted(@"(##) ####-####");
            }
            if (telefone.Length == 11)
            {
                // Unlike the 10-character mask, this one has no space after the area code.
                return telefone.Formatted(@"(##)#####-####");
            }

            return telefone;
        }
    }
}
