using System.Data.Linq.Mapping;

namespace Domain.view {
	/// <summary>
	/// Read-only row of View_ultimoSaldoDeEstoque: the latest stock balance. No file reads its
	/// columns yet; they come with UltimosSaldosDeEstoqueDAO.Lista, which reads it.
	/// </summary>
	[Table(Name="View_ultimoSaldoDeEstoque")]
	public class View_ultimoSaldoDeEstoque {
	}
}
