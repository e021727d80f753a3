/*
 * Models a cash-flow grid: Itens are the rows, Colunas describe each column by a start date, an
 * optional end date and a description, and NumeroDeColunas is stored beside them. Each row holds
 * one nullable value per column in Valores, carries a Nivel used to indent its description, and is
 * linked to another row by number through Key and ParentKey. The string constants are grouped
 * under Ingressos, Desembolsos and Saldo. Itens and Colunas have no initializer and stay null
 * until assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RENRAVO.Infra.TypeExtension;

namespace Domain.dto
{
    public class FluxoDeCaixaDTO
    {
        /// <summary>
        /// Each value is spelled exactly as its identifier; as const fields they are compiled into
        /// calling code, so changing a value requires rebuilding every caller that uses it.
        /// </summary>
        public const string Ingressos = "Ingressos";
        public const string SaldoPositivoDinheiro = "SaldoPositivoDinheiro";
        public const string SaldoPositivoBanco = "SaldoPositivoBanco";
        public const string SaldoPositivoAplicacao = "SaldoPositivoAplicacao";
        public const string SaldoPositivoPassivo = "SaldoPositivoPassivo";
        public const string ContaDinheiroSaldoPositivo = "ContaDinheiroSaldoPositivo";
        public const string ContaBancoSaldoPositivo = "ContaBancoSaldoPositivo";
        public const string ContaAplicacaoSaldoPositivo = "ContaAplicacaoSaldoPositivo";
        public const string ContaPassivoSaldoPositivo = "ContaPassivoSaldoPositivo";
        public const string CreditoACompensar = "CreditoACompensar";
        public const string LancamentoCreditoACompensar = "LancamentoCreditoACompensar";
        public const string TotalContaAReceber = "TotalContaAReceber";
        public const string ContaAReceber = "ContaAReceber";
        public const string TotalServicoAFaturar = "TotalServicoAFaturar";
        public const string ServicoAFaturar = "ServicoAFaturar";

        public const string Desembolsos = "Desembolsos";
        public const string SaldoNegativoDinheiro = "SaldoNegativoDinheiro";
        public const string SaldoNegativoBanco = "SaldoNegativoBanco";
        public const string SaldoNegativoAplicacao = "SaldoNegativoAplicacao";
        public const string SaldoNegativoPassivo = "SaldoNegativoPassivo";
        public const string ContaDinheiroSaldoNegativo = "ContaDinheiroSaldoNegativo";
        public const string ContaBancoSaldoNegativo = "ContaBancoSaldoNegativo";
        public const string ContaAplicacaoSaldoNegativo = "ContaAplicacaoSaldoNegativo";
        public const string ContaPassivoSaldoNegativo = "ContaPassivoSaldoNegativo";
        public const string DebitoACompensar = "DebitoACompensar";
        public const string LancamentoDebitoACompensar = "LancamentoDebitoACompensar";
        public const string TotalContaAPagar = "TotalContaAPagar";
        public const string TotalOrdemDeCompra = "TotalOrdemDeCompra";
        public const string ContaAPagar = "ContaAPagar";
        public const string OrdemDeCompra = "OrdemDeCompra";
        public const string Saldo = "Saldo";

        public BindingList<ItemDeFluxoDeCaixaDTO> Itens { get; set; }
        public List<ColunaDTO> Colunas { get; set; }
        /// <summary>
        /// Stored separately from Colunas.Count; nothing here keeps it, the column list and each
        /// row's Valores length in step.
        /// </summary>
        public int NumeroDeColunas { get; set; }

        public class ItemDeFluxoDeCaixaDTO
        {
            /// <summary>
            /// Plain ints; the class does not check that a ParentKey value matches any row's Key,
            /// and duplicate keys are not rejected.
            /// </summary>
            public int Key { get; set; }
            public int ParentKey { get; set; }
            public bool IsSummary { get; set; }
            public bool IsCollapsed { get; set; }
            public int Id { get; set; }
            public int? IdOrigem { get; set; }
            public string Descricao { get; set; }
            /// <summary>
            /// Builds the indented text by calling MyString.Repeat with (Nivel - 1) * 5 and a
            /// single space, then appending Descricao; Nivel 1 passes 0 and Nivel 3 passes 10.
            /// </summary>
            public string DescricaoEdentada
            {
                get
                {
                    return MyString.Repeat((Nivel - 1) * 5, " ") + Descricao;
                }
            }
            public string Tipo { get; set; }
            public int Nivel { get; set; }
            /// <summary>
            /// Meant to hold one entry per column, each of which may be null; the array itself is
            /// null until assigned.
            /// </summary>
            public decimal?[] Valores { get; set; }
        }

        public class ColunaDTO
        {
            public DateTime DataInicial { get; set; }
            /// <summary>
            /// Only the end date is nullable, so a column can have a start without an end.
            /// </summary>
            public DateTime? DataFinal { get; set; }
            public string Descricao { get; set; }
        }

    }
}
