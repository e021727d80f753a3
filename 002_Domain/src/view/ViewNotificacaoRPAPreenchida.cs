/*
 * Maps two views, view_ReciboDeServicos and view_NotaDeDebito, to classes that each pair an id
 * (IdRecibo or IdNota) with a decimal ValorTotal.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_ReciboDeServicos")]
	public class ReciboDeServicosView {
		[Column]
		public int IdRecibo { get; set; }
		[Column]
		public decimal ValorTotal { get; set; }
	}

	[Table(Name="view_NotaDeDebito")]
	public class ViewNotaDeDebito {
		[Column]
		public int IdNota { get; set; }
		[Column]
		public decimal ValorTotal { get; set; }
	}
}
