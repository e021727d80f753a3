using System;
using System.Data.Linq.Mapping;

namespace Domain.view {
	/// <summary>
	/// Read-only row of View_ultimoSaldoDeEstoque: the latest stock balance of an item at a
	/// location (quantity and value), read by UltimosSaldosDeEstoqueDAO.Lista.
	/// </summary>
	[Table(Name="View_ultimoSaldoDeEstoque")]
	public class View_ultimoSaldoDeEstoque {
		[Column]
		public int IdItem { get; set; }
		[Column]
		public int IdLocal { get; set; }
		[Column]
		public DateTime? DataReferencia { get; set; }
		[Column]
		public decimal Quantidade { get; set; }
		[Column]
		public decimal Valor { get; set; }
	}
}
