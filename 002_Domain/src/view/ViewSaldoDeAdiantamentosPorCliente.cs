/*
 * Reads view_saldoDeAdiantamentosPorCliente rows, each a decimal Valor with its IdEmpresa and
 * IdCliente.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_saldoDeAdiantamentosPorCliente")]
	public class ViewSaldoDeAdiantamentosPorCliente {
		[Column]
		public int IdEmpresa { get; set; }
		[Column]
		public int IdCliente { get; set; }
		[Column]
		public decimal Valor { get; set; }
	}
}
