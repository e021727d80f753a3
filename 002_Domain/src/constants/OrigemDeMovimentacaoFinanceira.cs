/*
 * Labels the origins of a financial movement as display-ready text: opening balance, payables,
 * receivables, advances and inbound freight.
 */
namespace Domain.constants
{
    public class OrigemDeMovimentacaoFinanceira
    {
        public const string SaldoInicial = "Saldo inicial";
        public const string ContasAPagar = "Contas a pagar";
        public const string ContasAReceber = "Contas a receber";
        public const string Adiantamento = "Adiantamento";
        public const string FreteDeEntrada = "Frete de entrada";
    }
}
