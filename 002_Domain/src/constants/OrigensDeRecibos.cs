using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// Origins a receipt may be issued for; Recibo.Valida accepts only these.
    /// </summary>
    public class OrigensDeRecibos
    {
        public const string MovimentacaoFinanceira = "MovimentacaoFinanceira";

        public static readonly List<string> Origens = new List<string> { MovimentacaoFinanceira };
    }
}
