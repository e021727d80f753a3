
/*
 * Purchase-order states with explicit values 0, 1 and 4, each carrying a DescriptionEnum display
 * text.
 */
namespace Domain.enumeration {

	public enum SituacaoDeOrdemDeCompra {
		[DescriptionEnum("Aguardando aprovação")]
		AGUARDANDO_APROVACAO = 0,
		[DescriptionEnum("Aprovada")]
		APROVADA = 1,
		[DescriptionEnum("Cancelada")]
		CANCELADA = 4
	}
}
