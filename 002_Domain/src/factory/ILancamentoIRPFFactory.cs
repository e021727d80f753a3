/*
 * Contract for building a LancamentoIRPFBO from a LancamentoContabilBO, with an IRepositorio
 * passed in.
 */
using Domain.bo;
using Domain.interfaces;

namespace Domain.factory {
	public interface ILancamentoIRPFFactory
	{
		LancamentoIRPFBO CriaLancamento(LancamentoContabilBO lancamentoContabil, IRepositorio repositorio);
	}
}
