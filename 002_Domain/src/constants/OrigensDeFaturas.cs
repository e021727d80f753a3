/*
 * Fixed Portuguese labels for invoice origin types, as compile-time constants that get copied into
 * every caller.
 */
namespace Domain.constants
{
    public class OrigensDeFaturas
    {
        /// <summary>
        /// Values keep accents and uppercase, so ordinary string equality matches only the exact
        /// text.
        /// </summary>
        public const string CargaDeGraos = "CARGA DE GRÃOS";
        public const string NotaFiscalDeSaida = "NF DE SAÍDA";
        public const string NotaFiscalDeServicos = "NOTA FISCAL DE SERVIÇOS";
        public const string NotaDeDebito = "NOTA DE DÉBITO";
        public const string ReciboDeServicos = "RECIBO DE SERVIÇOS";
    }
}
