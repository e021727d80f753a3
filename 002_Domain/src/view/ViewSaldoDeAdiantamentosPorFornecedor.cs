/*
 * Reads view_saldoDeAdiantamentosPorFornecedor rows, each a decimal Valor with its IdEmpresa and
 * IdTitular.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_saldoDeAdiantamentosPorFornecedor")]
	public class ViewSaldoDeAdiantamentosPorFornecedor {
		[Column]
		public int IdEmpresa { get; set; }
		[Column]
		public int IdTitular { get; set; }
		[Column]
		public decimal Valor { get; set; }
	}
}
