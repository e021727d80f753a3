using System;
using System.Data.Linq.Mapping;

namespace Domain.view {
	/// <summary>
	/// Read-only row of view_ingredienteDePedido: one ingredient of the formula in force for one
	/// item of a feed order, with the quantity of that ingredient the item's pending amount
	/// (ordered less produced) still demands.
	/// </summary>
	[Table(Name="view_ingredienteDePedido")]
	public class ViewIngredienteDePedido {
		[Column]
		public int IdPedido { get; set; }
		[Column]
		public DateTime DataDeEmissao { get; set; }
		[Column]
		public int IdGranja { get; set; }
		[Column]
		public string NomeDaGranja { get; set; }
		[Column]
		public int IdProduto { get; set; }
		[Column]
		public string NomeDoProduto { get; set; }
		[Column]
		public int IdIngrediente { get; set; }
		[Column]
		public string NomeDoIngrediente { get; set; }
		[Column]
		public decimal Quantidade { get; set; }
	}
}
