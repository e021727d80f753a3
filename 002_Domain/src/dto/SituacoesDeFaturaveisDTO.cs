/*
 * Independent true/false flags for billable-item situations; nothing here stops several flags, or
 * none, from being true at once.
 */
namespace Domain.dto
{
	public class SituacoesDeFaturaveisDTO
	{
		public bool AguardandoEncaminhamento { get; set; }
		public bool AguardandoAutorizacao { get; set; }
		public bool FaturamentoAutorizado { get; set; }
		public bool RecebidoPorAdiantamento { get; set; }
		public bool Faturado { get; set; }
		public bool Cancelado { get; set; }
		public bool Compensado { get; set; }
	}
}
