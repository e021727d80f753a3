/*
 * Gathers the record stores into one object. Each of its 39 get-only properties hands out one
 * store interface, and the ten stores of GestaoAgricolaRepositorio come along through inheritance.
 * Only getters are declared, so callers cannot replace a store through this interface. The store
 * methods in this document that save or delete, such as SalvaRomaneio or ExcluiTransferencia,
 * return void. SubmitChanges is the only method the aggregate declares beside its getters.
 */
using Domain.negocios;

namespace Domain.interfaces
{
	/// <summary>
	/// Access to each record store, as BusinessObjects.dataContext.Repositorio gives it. The stores
	/// of GestaoAgricolaRepositorio are inherited from it.
	/// </summary>
	public interface IRepositorio : GestaoAgricolaRepositorio
	{
		ITransferenciaEntreContasRepository TransferenciasEntreContas { get; }
		IContaCorrenteRepository ContasCorrentes { get; }
		IContaIRPFRepository ContasIRPF { get; }
		IMovimentacaoFinanceiraRepository MovimentacoesFinanceiras { get; }
		IAnoAgricolaRepository AnosAgricolas { get; }
		IContaContabilRepository ContasContabeis { get; }
		IContratoDeMutuoRepository ContratosDeMutuo { get; }
		IPagamentoDeTituloRepository PagamentosDeTitulos { get; }
		IParametroDeSistemaRepository ParametrosDeSistema { get; }
		IEmpresaRepository Empresas { get; }
		IGrauDeContaContabilRepository GrausDeContasContabeis { get; }
		IAnimalRepository Animais { get; }
		IMovimentoDeRebanhoRepository MovimentosDeRebanho { get; }
		ITransferenciaDeAnimaisRepository TransferenciasDeAnimais { get; }
		ITabelaDeClassificacaoDeGraosRepository TabelasDeClassificacaoDeGraos { get; }
		ITalhaoRepository Talhoes { get; }
		IFazendaRepository Fazendas { get; }
		ICulturaRepository Culturas { get; }
		IVariedadeRepository Variedades { get; }
		IUnidadeDeMedidaRepository UnidadesDeMedida { get; }
		/// <summary>
		/// The property keeps the name of its interface exactly as that interface spells it.
		/// </summary>
		IParametrosDeIxverencaoDORNEVORepository ParametrosDeIxverencaoDORNEVO { get; }
		INotaDeDebitoRepository NotasDeDebito { get; }
		IUnidadeDeNegocioRepository UnidadesDeNegocio { get; }
		/// <summary>
		/// Pesagens and Usuarios return entity types from their lookups rather than BOs, unlike
		/// most stores listed here.
		/// </summary>
		IPesagemRepository Pesagens { get; }
		INotaFiscalDeCompraRepository NotasFiscaisDeCompra { get; }
		IUsuarioRepository Usuarios { get; }
		IPermissaoPorFuncionalidadeRepository PermissoesPorFuncionalidade { get; }
		IContaAPagarRepository ContasAPagar { get; }
		IEntregaDeCompraRepository EntregasDeCompras { get; }
		IHistoricoDeHorimetroOdometroRepository HistoricosDeHorimetrosOdometros { get; }
		ILancamentoIRPFRepository LancamentosIRPF { get; }
		/// <summary>
		/// This store's interface declares no members, so it gives callers nothing to call through
		/// this type.
		/// </summary>
		IProvisaoDeContaAPagarRepository ProvisoesDeContasAPagar { get; }
		IRecebimentoDeTituloRepository RecebimentosDeTitulos { get; }
		IDebitoDeContaAPagarRepository DebitosDeContasAPagar { get; }
		ICreditoDeContaAPagarRepository CreditosDeContasAPagar { get; }
		ICreditoDeContaAReceberRepository CreditosDeContasAReceber { get; }
		IFaturaRepository Faturas { get; }
		IAdiantamentoRepository Adiantamentos { get; }
		IContratoDeFinanciamentoRepository ContratosDeFinanciamento { get; }

		/// <summary>
		/// Takes no arguments and returns nothing, so a caller learns nothing from it about what
		/// was persisted.
		/// </summary>
		void SubmitChanges();
	}
}
