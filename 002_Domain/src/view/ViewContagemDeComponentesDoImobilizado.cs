/*
 * Maps view_contagemDeComponentesDoImobilizado rows, each pairing an IdItem with a non-nullable
 * integer NumeroDeComponentes.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
	[Table(Name = "view_contagemDeComponentesDoImobilizado")]
    public class ViewContagemDeComponentesDoImobilizado
    {
		[Column] public int IdItem { get; set; }
		[Column] public int NumeroDeComponentes { get; set; }
    }
}
