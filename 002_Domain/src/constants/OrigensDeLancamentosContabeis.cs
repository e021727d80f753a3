/*
 * Keeps the codes that record which process produced an accounting entry, and turns a code into
 * readable text through Descricao. Most codes are camel-case identifiers, while the later ones are
 * already readable phrases with spaces and accents. Callers store the constant value and call
 * Descricao when they need a label. Any code that Descricao does not know comes back unchanged.
 */
namespace Domain.constants
{
    public class OrigensDeLancamentosContabeis
    {
        /// <summary>
        /// The camel-case codes below are what Descricao mainly translates, and their values carry
        /// no spaces, unlike the labels it returns.
        /// </summary>
        public const string ContasAPagar = "ContasAPagar";
        public const string ContasAReceber = "ContasAReceber";
        public const string MovimentacaoFinanceira = "MovimentacaoFinanceira";
        public const string Manual = "Manual";
        public const string MovimentoDeEstoque = "MovimentoDeEstoque";
        public const string ImplantacaoDeSaldo = "ImplantacaoDeSaldo";
        public const string Rateio = "Rateio";
        public const string Romaneio = "Romaneio";
        public const string Adiantamento = "Adiantamento";
        public const string RateioPorCapacidade = "RateioPorCapacidade";
        public const string BateladaDeRacao = "BateladaDeRacao";
        public const string OrdemDeCarregamentoDeRacao = "OrdemDeCarregamentoDeRacao";
        public const string ConsumoDeRacao = "ConsumoDeRacao";
        public const string ConsumoDiarioDeRacao = "ConsumoDiarioDeRacao";
        public const string Fatura = "Fatura";
        public const string NotaFiscalDeFornecedor = "NotaFiscalDeFornecedor";
        public const string FreteDeCompra = "FreteDeCompra";
        public const string FreteDeGraos = "FreteDeGraos";
        public const string ProvisaoDeJuros = "ProvisaoDeJuros";
        public const string BaixaDeProvisaoDeJuros = "BaixaDeProvisaoDeJuros";
        public const string NotaFiscalDeServicosReceita = "NotaFiscalDeServicosReceita";
        public const string NotaFiscalDeServicosImpostos = "NotaFiscalDeServicosImpostos";
        public const string FichaDeAplicacaoDeInsumos = "FichaDeAplicacaoDeInsumos";
        public const string RecebimentoDeTitulo = "RecebimentoDeTitulo";
        public const string NotaDeDebito = "NotaDeDebito";
        /// <summary>
        /// From here on, several values are already descriptive text rather than identifiers.
        /// FolhaPagto shares its value "Folha Pgto" with OrigemDeContaAPagar.FolhaPgto.
        /// </summary>
        public const string ReciboDeServicos = "Recibo de Serviços";
        public const string EncerramentoDeExercicio = "EncerramentoDeExercicio";
        public const string FolhaPagto = "Folha Pgto";
        public const string CompensacaoFaturamentoAntecipado = "Compensação Fat. Antecipado";
        
        /// <summary>
        /// Descricao has a branch for NotaFiscalDeSaida but none for the four constants that follow
        /// it or for the group below, so those are shown as their own values.
        /// </summary>
        public const string NotaFiscalDeSaida = "Nota Fiscal de Saída";
        public const string BaixaDeEstoqueNotaFiscalDeSaida = "Baixa de Estoque NF Saída";
        public const string VariacaoCambialDeContaAPagar = "Variação cambial de conta a pagar";
        public const string VariacaoCambialDeContaAReceber = "Variação cambial de conta a receber";
        public const string Beneficiamento = "Beneficiamento";

        public const string QuebraTecnica = "Quebra técnica";
        public const string AtivacaoDeCustos = "Ativação de custos";
        public const string CustoQuebraTecnica = "Custo quebra técnica";
        public const string Depreciacao = "Depreciação";
        public const string OrdemDeServico = "Ordem de serviço";

        /// <summary>
        /// Compares the code with each constant in turn using ordinal string equality and returns
        /// the text of the first match, so matching is exact and case-sensitive. Null or an unknown
        /// code matches nothing and is returned as is, so Descricao("Depreciação") gives
        /// "Depreciação".
        /// </summary>
        public static string Descricao(string origem)
        {
            if (origem == ContasAPagar) return "Conta a pagar";
            if (origem == ContasAReceber) return "Conta a receber";
            // Manual, Adiantamento, Fatura and FolhaPagto return their own constant, so for them
            // the label equals the stored code.
            if (origem == Manual) return Manual;
            if (origem == MovimentacaoFinanceira) return "Movimentacao financeira";
            if (origem == MovimentoDeEstoque) return "Movimento De estoque";
            if (origem == ImplantacaoDeSaldo) return "Implantação de saldo";
            if (origem == NotaFiscalDeFornecedor) return "Nota fiscal de fornecedor";
            if (origem == Romaneio) return "Carga de grãos";
            if (origem == Adiantamento) return Adiantamento;
            // RateioPorCapacidade is shown as "Rateio". A plain Rateio code has no branch but
            // reaches the same text through the final return.
            if (origem == RateioPorCapacidade) return Rateio;
            if (origem == BateladaDeRacao) return "Batelada de ração";
            if (origem == OrdemDeCarregamentoDeRacao) return "Ordem de carregamento";
            if (origem == ConsumoDeRacao) return "Consumo de ração";
            if (origem == Fatura) return Fatura;
            if (origem == NotaFiscalDeFornecedor) return "NF de fornecedor";
            if (origem == FreteDeCompra) return "Frete de compra";
            if (origem == FreteDeGraos) return "Frete de grãos";
            if (origem == ProvisaoDeJuros) return "Provisão de juros";
            if (origem == BaixaDeProvisaoDeJuros) return "Baixa de provisao";
            if (origem == NotaFiscalDeServicosReceita) return "NF serviços - receita";
            if (origem == NotaFiscalDeServicosImpostos) return "NF serviços - impostos";
            if (origem == FichaDeAplicacaoDeInsumos) return "Ficha aplicacão";
            if (origem == NotaDeDebito) return "Nota de débito";
            if (origem == EncerramentoDeExercicio) return "Encerramento exercício";
            if (origem == FolhaPagto) return FolhaPagto;
            if (origem == CompensacaoFaturamentoAntecipado) return "Compensação fat.antecipado";
            if (origem == NotaFiscalDeSaida) return "NF saída";
            if (origem == RecebimentoDeTitulo) return "Compensação conta a receber";

            // This is the fallback for ConsumoDiarioDeRacao, ReciboDeServicos, Rateio and every
            // other code without a branch, and it returns the input itself, so "Beneficiamento"
            // stays "Beneficiamento".
            return origem;
        }
    }
}
