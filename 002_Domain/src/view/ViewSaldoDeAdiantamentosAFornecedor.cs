/*
 * Maps view_saldosDeAdiantamentosAFornecedores rows, each pairing an IdFornecedor with a
 * non-nullable decimal Valor.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
	[Table(Name="view_saldosDeAdiantamentosAFornecedores")]
	public class ViewSaldoDeAdiantamentosAFornecedor
	{
		[Column] public int IdFornecedor { get; set; }
		[Column] public decimal Valor { get; set; }
	}
}
