using Domain.interfaces;

namespace Domain.negocios
{
	/// <summary>
	/// The record stores that the grain-receiving slip (RomaneioDeEntradaBO) reaches through its
	/// repository. IRepositorio extends it, so every repository given to a BO is one.
	/// </summary>
	public interface GestaoAgricolaRepositorio
	{
		ILancamentoContabilRepository LancamentosContabeis { get; }
		IClienteFornecedorRepository ClientesFornecedores { get; }
		IRomaneioDeEntradaRepository RomaneiosDeEntrada { get; }
		IMovimentoDeEstoqueRepository MovimentosDeEstoque { get; }
		IItemDeEstoqueRepository ItensDeEstoque { get; }
		IGrupoDeEstoqueRepository GruposDeEstoque { get; }
		ILavouraRepository Lavouras { get; }
		ILocalDeArmazenagemRepository LocaisDeArmazenagem { get; }
		ISaldoDeEstoqueRepository SaldosDeEstoque { get; }
		ICentroDeCustoRepository CentrosDeCustos { get; }
	}
}
