/*
 * Maps each row of the view_contaAPagar database view to a flat object through LINQ to SQL
 * attribute mapping. Each row joins an account-payable record with the names of its supplier,
 * company, business unit, currency and financing contract. No [Column] sets a Name, so every
 * property name must match a view column exactly. No member is marked IsPrimaryKey, so LINQ to SQL
 * can read rows through this type but will not insert, update or delete through it.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
	[Table(Name="view_contaAPagar")]
	public class ViewContaAPagar
	{
		[Column] public int Id { get; set; }
		[Column] public string Contabilizacao { get; set; }
		/// <summary>
		/// Nullable because the view may return no issue date; DataVencimento below is
		/// non-nullable, and a NULL there fails when the row is read.
		/// </summary>
		[Column] public DateTime? DataEmissao { get; set; }
		[Column] public DateTime DataVencimento { get; set; }
		[Column] public string FormaDeCobranca { get; set; }
		[Column] public int IdAnoAgricola { get; set; }
		[Column] public int IdEmpresa { get; set; }
		[Column] public int IdFornecedor { get; set; }
		[Column] public int IdMoeda { get; set; }
		/// <summary>
		/// Nullable ids here and further down are optional links; non-nullable ints such as
		/// IdFornecedor need a value in every row.
		/// </summary>
		[Column] public int? IdSituacaoDoCambio { get; set; }
		[Column] public int? IdUnidadeDeNegocio { get; set; }
		[Column] public string NumeroDocumento { get; set; }
		[Column] public string NumeroParcela { get; set; }
		[Column] public string Observacoes { get; set; }
		[Column] public decimal? SaldoDeAdiantamentos { get; set; }
        [Column] public string CodigoDeBarras { get; set; }
        [Column] public string Tag1 { get; set; }
        [Column] public string Tag2 { get; set; }
		[Column] public string Tipo { get; set; }
		[Column] public decimal Valor { get; set; }
		[Column] public decimal? ValorAutorizado { get; set; }
		[Column] public decimal ValorPrincipal { get; set; }
		[Column] public decimal? ValorTotalEmMoedaEstrangeira { get; set; }
		[Column] public string NomeDoFornecedor { get; set; }
		[Column] public string NomeFantasiaDoFornecedor { get; set; }
		[Column] public string NomeDaEmpresa { get; set; }
		[Column] public string NomeDaUnidadeDeNegocio { get; set; }
		[Column] public string NomeDaMoeda { get; set; }
		[Column]	public string NumeroDoPedido { get; set; }
		[Column] public int? IdContratoDeFinanciamento { get; set; }
		[Column] public string NumeroDoContratoDeFinanciamento { get; set; }
	}
}
