/*
 * Maps view_XMLDeNFDeFornecedor rows, each pairing an IdNota with an IdArquivo, both non-nullable.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
	[Table(Name="view_XMLDeNFDeFornecedor")]
	public class ViewXMLDeNFDeFornecedor
	{
		[Column] public int IdNota { get; set; }
		[Column] public int IdArquivo { get; set; }
	}
}
