using System.Data.Linq.Mapping;

namespace Domain.view {
	/// <summary>
	/// Read-only row of view_ingredienteDePedido: an ingredient demanded by the feed orders of a
	/// period. No file reads its columns yet; they come with
	/// RelatorioDeDemandaDeIngredientesBuilder.MontaRelatorio, which returns it.
	/// </summary>
	[Table(Name="view_ingredienteDePedido")]
	public class ViewIngredienteDePedido {
	}
}
