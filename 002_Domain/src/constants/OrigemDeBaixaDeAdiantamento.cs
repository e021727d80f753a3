/*
 * Names, as text labels, the sources from which an advance payment can be settled.
 */
namespace Domain.constants
{
    public class OrigemDeBaixaDeAdiantamento
    {
        public const string NotaFiscalDeFornecedor = "Nota Fiscal de Fornecedor";
        public const string FreteDeEntrada = "Frete de Entrada";
        public const string PagamentoDeTitulo = "Pagamento de Título";
    }
}
