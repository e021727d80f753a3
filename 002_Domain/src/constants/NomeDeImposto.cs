using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// Names of the taxes a company keeps, compared as exact strings. "IRPJ" is the income tax
    /// whose retention settings ParametrosDasRetencoesDeImpostos calls ParametroIR.
    /// </summary>
    public class NomeDeImposto
    {
        public const string IRPJ = "IRPJ";
        public const string PIS = "PIS";
        public const string COFINS = "COFINS";
        public const string CSLL = "CSLL";
        public const string ISS = "ISS";
        public const string INSS = "INSS";

        /// <summary>
        /// Every standard tax name. Builds a new list on every read.
        /// </summary>
        public static List<string> Nomes
        {
            get
            {
                return new List<string>
                           {
                               IRPJ,
                               PIS,
                               COFINS,
                               CSLL,
                               ISS,
                               INSS
                           };
            }
        }

        /// <summary>
        /// Taxes that can be retained on a supplier's invoice, in the order the retentions are
        /// listed. Builds a new list on every read.
        /// </summary>
        public static List<string> NomesDeImpostosComRetencao
        {
            get
            {
                return new List<string>
                           {
                               IRPJ,
                               PIS,
                               COFINS,
                               CSLL,
                               ISS,
                               INSS
                           };
            }
        }
    }
}
