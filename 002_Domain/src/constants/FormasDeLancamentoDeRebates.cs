using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// How a supplier's rebates on DORNEVO purchases are posted: as a discount on the purchase
    /// order, by invoicing the supplier, or not at all.
    /// </summary>
    public class FormasDeLancamentoDeRebates
    {
        public const string NaoSeAplica = "Não se aplica";
        public const string Desconto = "Desconto";
        public const string Faturamento = "Faturamento";

        /// <summary>
        /// Builds a new list on every read, so callers may change it freely.
        /// </summary>
        public static List<string> Formas
        {
            get
            {
                return new List<string>
                           {
                               NaoSeAplica,
                               Desconto,
                               Faturamento
                           };
            }
        }
    }
}
