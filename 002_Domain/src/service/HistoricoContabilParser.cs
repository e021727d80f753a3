/*
 * Cuts a description at the first PARCELA-style or VENC-style keyword, removing the keyword and
 * the rest of its line.
 */
using System.Text.RegularExpressions;

namespace Domain.service
{
    public class HistoricoContabilParser
    {
        public string RemoveParcela(string historico)
        {
            Regex re1 = new Regex("PARCELA(.*)");
            // The unescaped dot matches any character, so this pattern also removes PARCELA and
            // PARC followed by a space. Matching is case-sensitive.
            Regex re2 = new Regex("PARC.(.*)");
            Regex re3 = new Regex("PARC (.*)");
            
            historico = re1.Replace(historico, string.Empty);
            historico = re2.Replace(historico, string.Empty);
            historico = re3.Replace(historico, string.Empty);

            return historico;
        }

        public string RemoveVencimento(string historico)
        {
            Regex re1 = new Regex("VENCIMENTO(.*)");
            // Here the dot is also a wildcard, so VENC. already removes VENCTO. A null input
            // throws.
            Regex re2 = new Regex("VENC.(.*)");
            Regex re3 = new Regex("VENCTO(.*)");

            historico = re1.Replace(historico, string.Empty);
            historico = re2.Replace(historico, string.Empty);
            historico = re3.Replace(historico, string.Empty);

            return historico;
        }
    }
}
