/*
 * Carries a company, stock item, business unit and decimal quantity for a sale.
 */
namespace Domain.dto
{
	public class VendaDTO
	{
		public int IdEmpresa { get; set; }
		public int IdItemDeEstoque { get; set; }
		public int IdUnidadeDeNegocio { get; set; }
		public decimal Quantidade { get; set; }
	}
}
