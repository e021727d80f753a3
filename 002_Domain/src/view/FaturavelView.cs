/*
 * Maps each row of view_Faturavel to a plain object through LINQ to SQL, one auto-property per
 * column, with no key, version flag or change notification. The mapper builds each object through
 * the parameterless constructor and then fills each property by column name.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name = "view_Faturavel")]
    public class FaturavelView
    {
        [Column()]
        public int Id { get; set; }

        /// <summary>
        /// TimeStamp is mapped as an ordinary column, without IsVersion, so it plays no part in
        /// concurrency checks.
        /// </summary>
        [Column()]
        public byte[] TimeStamp { get; set; }

        [Column()]
        public int IdEmpresa { get; set; }

        [Column()]
        public int IdCliente { get; set; }

        [Column()]
        public string Origem { get; set; }

        [Column()]
        public int IdOrigem { get; set; }

        [Column()]
        public string Descricao { get; set; }

        [Column()]
        public decimal Quantidade { get; set; }

        [Column()]
        public string UnidadeDeMedida { get; set; }

        [Column()]
        public decimal ValorUnitario { get; set; }

        [Column()]
        public decimal ValorTotal { get; set; }

        /// <summary>
        /// Non-nullable properties such as DataDeVencimento, Quantidade and ValorAjuste need a
        /// value in every row; LINQ to SQL throws when it reads a NULL into one of them.
        /// </summary>
        [Column()]
        public DateTime DataDeVencimento { get; set; }

        /// <summary>
        /// IdItemDeNotaFiscal, IdItemDeRecibo, IdContrato and NumeroDoRecibo are nullable, so a row
        /// with no such value arrives as null rather than 0.
        /// </summary>
        [Column()]
        public int? IdItemDeNotaFiscal { get; set; }

        [Column()]
        public int? IdItemDeRecibo { get; set; }

        [Column()]
        public string NomeDaEmpresa { get; set; }

        [Column()]
        public int IdSacado { get; set; }

        [Column()]
        public string NomeDoSacado { get; set; }

        [Column()]
        public int? IdContrato { get; set; }

        [Column()]
        public int IdServico { get; set; }

        [Column()]
        public int IdUnidadeDeNegocio { get; set; }

        [Column()]
        public string NomeDaUnidadeDeNegocio { get; set; }

        [Column()]
        public int IdContaDeReceita { get; set; }

        [Column()]
        public int CodigoReduzidoDaContaDeReceita { get; set; }

        [Column()]
        public string NomeDaContaDeReceita { get; set; }

        [Column()]
        public string NumeroDoContrato { get; set; }

        [Column()]
        public string NumeroDaNotaFiscal { get; set; }

        [Column()]
        public int? NumeroDoRecibo { get; set; }

        [Column()]
        public string Situacao { get; set; }

        [Column()]
        public decimal SaldoFaturamentoAntecipado { get; set; }

        /// <summary>
        /// ValorMateriais and ValorServicos are nullable decimals, so absent amounts stay null
        /// instead of becoming 0.
        /// </summary>
        [Column()]
        public decimal? ValorMateriais { get; set; }

        [Column()]
        public decimal? ValorServicos { get; set; }

        [Column()]
        public string NumeroDaNotaDeEmpenho { get; set; }

        [Column()]
        public string NumeroDaDotacao { get; set; }

        [Column()]
        public string NomeDoDepartamento { get; set; }

        [Column()]
        public string NomeDaUnidade { get; set; }

        [Column()]
        public string NomeDoCentroDeCustos { get; set; }

        [Column()]
        public string PlacaOuIdentificacao { get; set; }

        [Column()]
        public DateTime? DataDeCriacao { get; set; }

        [Column()]
        public string NumerosNFsCanceladas { get; set; }

        [Column()]
        public string Observacoes { get; set; }

        [Column()]
        public decimal ValorAjuste { get; set; }

        /// <summary>
        /// LINQ to SQL needs a public parameterless constructor to create each row's object before
        /// setting its columns.
        /// </summary>
        public FaturavelView()
        {
        }
    }
}
