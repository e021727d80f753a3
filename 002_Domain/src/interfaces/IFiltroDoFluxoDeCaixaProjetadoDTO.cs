namespace Domain.interfaces
{
	/// <summary>
	/// Marks the filters a projected cash flow can be built from (FiltroDoFluxoDeCaixaProjetadoDTO
	/// and FiltroFluxoDeCaixaDTO).
	/// </summary>
	public interface IFiltroDoFluxoDeCaixaProjetadoDTO
	{
	}
}
