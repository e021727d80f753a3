using System.Collections.Generic;

namespace Domain.constants
{
    /// <summary>
    /// Income statement (DRE) groups a ledger account may belong to, compared as exact strings.
    /// The total lines (RECEITA LÍQUIDA, LUCRO BRUTO, RESULTADO OPERACIONAL, RESULTADO) take no
    /// accounts; the statements compute them from the groups above them.
    /// </summary>
    public class GruposDoDRE
    {
        public const string ReceitaBruta = "RECEITA BRUTA";
        public const string DeducoesDaReceitaBruta = "DEDUÇÕES DA RECEITA BRUTA";
        public const string ReceitaLiquida = "RECEITA LÍQUIDA";
        public const string Custos = "CUSTOS";
        public const string CustosDosProdutosVendidos = "CUSTOS DOS PRODUTOS VENDIDOS";
        public const string LucroBruto = "LUCRO BRUTO";
        public const string Despesas = "DESPESAS";
        public const string ResultadoOperacional = "RESULTADO OPERACIONAL";
        public const string ReceitasNaoOperacionais = "RECEITAS NÃO OPERACIONAIS";
        public const string DespesasNaoOperacionais = "DESPESAS NÃO OPERACIONAIS";
        public const string Resultado = "RESULTADO";
        public const string NaoSeAplica = "NÃO SE APLICA";

        /// <summary>
        /// Every line of the statement in the order it is printed. Builds a new list on every read.
        /// </summary>
        public static List<string> GruposParaRelatorio
        {
            get
            {
                return new List<string>
                           {
                               ReceitaBruta,
                               DeducoesDaReceitaBruta,
                               ReceitaLiquida,
                               Custos,
                               CustosDosProdutosVendidos,
                               LucroBruto,
                               Despesas,
                               ResultadoOperacional,
                               ReceitasNaoOperacionais,
                               DespesasNaoOperacionais,
                               Resultado
                           };
            }
        }

        /// <summary>
        /// Groups whose accounts have a credit nature (revenues).
        /// </summary>
        public static List<string> GruposDeNaturezaCredora
        {
            get
            {
                return new List<string>
                           {
                               ReceitaBruta,
                               ReceitasNaoOperacionais
                           };
            }
        }

        /// <summary>
        /// Groups of accounts a budget by business unit is made of, in statement order.
        /// </summary>
        public static List<string> GruposCompativeisComUnidadesDeNegocio
        {
            get
            {
                return new List<string>
                           {
                               ReceitaBruta,
                               DeducoesDaReceitaBruta,
                               Custos,
                               CustosDosProdutosVendidos,
                               Despesas,
                               ReceitasNaoOperacionais,
                               DespesasNaoOperacionais
                           };
            }
        }

        /// <summary>
        /// Groups of accounts a budget by cost centre is made of: costs and expenses only.
        /// </summary>
        public static List<string> GruposCompativeisComCentrosDeCustos
        {
            get
            {
                return new List<string>
                           {
                               Custos,
                               CustosDosProdutosVendidos,
                               Despesas
                           };
            }
        }
    }
}
