using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// Kinds of document template (ModeloDeDocumento): the opening and closing terms of the IRPF
    /// journal and ledger books.
    /// </summary>
    public class TiposDeDocumentos
    {
        public const string TermoDeAberturaDiarioIRPF = "TERMO DE ABERTURA DIÁRIO IRPF";
        public const string TermoDeEncerramentoDiarioIRPF = "TERMO DE ENCERRAMENTO DIÁRIO IRPF";
        public const string TermoDeAberturaRazaoIRPF = "TERMO DE ABERTURA RAZÃO IRPF";
        public const string TermoDeEncerramentoRazaoIRPF = "TERMO DE ENCERRAMENTO RAZÃO IRPF";

        /// <summary>
        /// Builds a new list on every read, so callers may change it freely.
        /// </summary>
        public static List<string> Tipos
        {
            get
            {
                return new List<string>
                           {
                               TermoDeAberturaDiarioIRPF,
                               TermoDeEncerramentoDiarioIRPF,
                               TermoDeAberturaRazaoIRPF,
                               TermoDeEncerramentoRazaoIRPF
                           };
            }
        }
    }
}
