using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// Result groups of the income-tax (IRPF) chart of accounts, compared as exact strings. The
    /// IRPF statement takes RESULTADO as RECEITAS minus DESPESAS.
    /// </summary>
    public class GruposDeResultadoDoIRPF
    {
        public const string Receitas = "RECEITAS";
        public const string Despesas = "DESPESAS";

        /// <summary>
        /// The groups in the order the statement prints them. Builds a new list on every read.
        /// </summary>
        public static List<string> GruposDeResultado
        {
            get
            {
                return new List<string>
                           {
                               Receitas,
                               Despesas
                           };
            }
        }
    }
}
