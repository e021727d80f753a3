/*
 * Maps view_RSEDeNFDeFornecedor rows, each pairing an IdNota with an IdArquivo, both non-nullable.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
	[Table(Name="view_RSEDeNFDeFornecedor")]
	public class ViewRSEDeNFDeFornecedor
	{
		[Column] public int IdNota { get; set; }
		[Column] public int IdArquivo { get; set; }
	}
}
