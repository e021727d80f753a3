/*
 * Maps view_contagemDeJustificativasPorNFDeFornecedor rows: an IdNota with three non-nullable
 * integer columns, NfPdf, NfXml and Rse.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
	[Table(Name="view_contagemDeJustificativasPorNFDeFornecedor")]
	public class ViewContagemDeJustificativasPorNFDeFornecedor
	{
		[Column] public int IdNota { get; set; }
		[Column] public int NfPdf { get; set; }
		[Column] public int NfXml { get; set; }
		[Column] public int Rse { get; set; }
	}
}
