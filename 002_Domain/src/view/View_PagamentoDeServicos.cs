using System.Data.Linq.Mapping;

namespace Domain.view {
	/// <summary>
	/// Read-only row of View_PagamentoDeServicos: the amount owed to a supplier for one work
	/// order.
	/// </summary>
	[Table(Name="View_PagamentoDeServicos")]
	public class View_PagamentoDeServicos {
		[Column]
		public int IdOrdemDeServico { get; set; }
		[Column]
		public int IdEmpresa { get; set; }
		[Column]
		public int IdFornecedor { get; set; }
		[Column]
		public string NomeFornecedor { get; set; }
		[Column]
		public decimal Total { get; set; }
		[Column]
		public System.DateTime? DataLiquidacao { get; set; }
	}
}
