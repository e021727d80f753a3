/*
 * Maps view_totalAutorizadoPorContaAPagar rows, each pairing an IdContaAPagar with a non-nullable
 * decimal Valor.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
	[Table(Name="view_totalAutorizadoPorContaAPagar")]
	public class ViewTotalAutorizadoPorContaAPagar
	{
		[Column] public int IdContaAPagar { get; set; }
		[Column] public decimal Valor { get; set; }
	}
}
