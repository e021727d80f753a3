/*
 * Gives callers one object through which they reach a set of repositories, and commits pending
 * changes. Each property builds its repository with a parameterless constructor on first read and
 * keeps it in the matching private field, so later reads on the same Repositorio return that same
 * instance. Nothing here passes a data context to the repositories. SubmitChanges gets the context
 * from WorkingUnit.GetDb() when it is called, and turns any failure into a plain Exception whose
 * text is the message chosen by ExcecaoVO.RecuperaExcecaoCompativel.
 */
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.interfaces;
using Domain.vo;
using System;
using System.Data.Linq;

namespace BusinessObjects.dataContext
{
    /// <summary>
    /// There is no constructor and no context field, so a new instance starts with every repository
    /// field null and builds nothing until a property is read.
    /// </summary>
    public class Repositorio : IRepositorio
    {

        /// <summary>
        /// Backing fields, one per property below. Each stays null until its property is first
        /// read. Nothing in the class sets one back to null, so once built, a repository lives as
        /// long as this Repositorio.
        /// </summary>
        private ITransferenciaEntreContasRepository transferenciasEntreContas;
        private IContaCorrenteRepository contasCorrentes;
        private IContaIRPFRepository contasIRPF;
        private IMovimentacaoFinanceiraRepository movimentacoesFinanceiras;
        private IAnoAgricolaRepository anosAgricolas;
        private IContaContabilRepository contasContabeis;
        private ILancamentoContabilRepository lancamentosContabeis;
        private IContratoDeMutuoRepository contratosDeMutuo;
        private IPagamentoDeTituloRepository pagamentosDeTitulos;
        private IParametroDeSistemaRepository parametrosDeSistema;
        private IEmpresaRepository empresas;
        private IClienteFornecedorRepository clientesFornecedores;
        private IGrauDeContaContabilRepository grausDeContasContabeis;
        private IAnimalRepository animais;
        private IMovimentoDeRebanhoRepository movimentosDeRebanho;
        private ITransferenciaDeAnimaisRepository transferenciasDeAnimais;
        private ITabelaDeClassificacaoDeGraosRepository tabelasDeClassificacaoDeGraos;
        private IRomaneioDeEntradaRepository romaneiosDeEntrada;
        private IMovimentoDeEstoqueRepository movimentosDeEstoque;
        private IItemDeEstoqueRepository itensDeEstoque;
        private IGrupoDeEstoqueRepository gruposDeEstoque;
        private ILavouraRepository lavouras;
        private ILocalDeArmazenagemRepository locaisDeArmazenagem;
        private ITalhaoRepository talhoes;
        private IFazendaRepository fazendas;
        private ICulturaRepository culturas;
        private IVariedadeRepository variedades;
        private ISaldoDeEstoqueRepository saldosDeEstoque;
        private ICentroDeCustoRepository centrosDeCustos;
        private IUnidadeDeMedidaRepository unidadesDeMedida;
        private IParametrosDeIxverencaoDORNEVORepository parametrosDeIxverencaoDORNEVO;
        private INotaDeDebitoRepository notasDeDebito;
        private IUnidadeDeNegocioRepository unidadesDeNegocio;
        private IPesagemRepository pesagens;
        private INotaFiscalDeCompraRepository notasFiscaisDeCompra;
        private IUsuarioRepository usuarios;
        private IPermissaoPorFuncionalidadeRepository permissoesPorFuncionalidade;
        private IContaAPagarRepository contasAPagar;
        private IEntregaDeCompraRepository entregasDeCompras;
        private IHistoricoDeHorimetroOdometroRepository historicosDeHorimetrosOdometros;
        private ILancamentoIRPFRepository lancamentosIRPF;
        private IProvisaoDeContaAPagarRepository provisoesDeContasAPagar;
        private IRecebimentoDeTituloRepository recebimentosDeTitulos;
        private IDebitoDeContaAPagarRepository debitosDeContasAPagar;
        private ICreditoDeContaAPagarRepository creditosDeContasAPagar;
        private ICreditoDeContaAReceberRepository creditosDeContasAReceber;
        private IFaturaRepository faturas;
        private IAdiantamentoRepository adiantamentos;
        private IContratoDeFinanciamentoRepository contratosDeFinanciamento;

        /// <summary>
        /// Every property below follows this pattern. The null check runs on each read, the
        /// repository is built only while the field is still null, and the field is returned. So
        /// the first read of TransferenciasEntreContas constructs a
        /// TransferenciaEntreContasRepository, and the second read returns that same object.
        /// </summary>
        public ITransferenciaEntreContasRepository TransferenciasEntreContas
        {
            get
            {
                if (transferenciasEntreContas == null)
                {
                    transferenciasEntreContas = new TransferenciaEntreContasRepository();
                }
                return transferenciasEntreContas;
            }
        }

        /// <summary>
        /// There is no setter, so callers cannot swap in another instance. The only way to get a
        /// different IContaCorrenteRepository is through a different IRepositorio object.
        /// </summary>
        public IContaCorrenteRepository ContasCorrentes
        {
            get
            {
                if (contasCorrentes == null)
                {
                    contasCorrentes = new ContaCorrenteRepository();
                }
                return contasCorrentes;
            }
        }

        public IContaIRPFRepository ContasIRPF
        {
            get
            {
                if (contasIRPF == null)
                {
                    contasIRPF = new ContaIRPFRepository();
                }
                return contasIRPF;
            }
        }

        /// <summary>
        /// The instance belongs to one Repositorio object. Two Repositorio objects each build their
        /// own MovimentacaoFinanceiraRepository when this property is read on them.
        /// </summary>
        public IMovimentacaoFinanceiraRepository MovimentacoesFinanceiras
        {
            get
            {
                if (movimentacoesFinanceiras == null)
                {
                    movimentacoesFinanceiras = new MovimentacaoFinanceiraRepository();
                }
                return movimentacoesFinanceiras;
            }
        }

        public IAnoAgricolaRepository AnosAgricolas
        {
            get
            {
                if (anosAgricolas == null)
                {
                    anosAgricolas = new AnoAgricolaRepository();
                }
                return anosAgricolas;
            }
        }

        /// <summary>
        /// Building waits until this property is read, so code that uses only a few repositories
        /// never constructs the rest.
        /// </summary>
        public IContaContabilRepository ContasContabeis
        {
            get
            {
                if (contasContabeis == null)
                {
                    contasContabeis = new ContaContabilRepository();
                }
                return contasContabeis;
            }
        }

        public ILancamentoContabilRepository LancamentosContabeis
        {
            get
            {
                if (lancamentosContabeis == null)
                {
                    lancamentosContabeis = new LancamentoContabilRepository();
                }
                return lancamentosContabeis;
            }
        }

        /// <summary>
        /// The returned object is typed as IContratoDeMutuoRepository. Callers see only the
        /// interface members, even though a ContratoDeMutuoRepository is what the field holds.
        /// </summary>
        public IContratoDeMutuoRepository ContratosDeMutuo
        {
            get
            {
                if (contratosDeMutuo == null)
                {
                    contratosDeMutuo = new ContratoDeMutuoRepository();
                }
                return contratosDeMutuo;
            }
        }

        public IPagamentoDeTituloRepository PagamentosDeTitulos
        {
            get
            {
                if (pagamentosDeTitulos == null)
                {
                    pagamentosDeTitulos = new PagamentoDeTituloRepository();
                }
                return pagamentosDeTitulos;
            }
        }

        /// <summary>
        /// The parameterless constructor is used here. Any setup ParametroDeSistemaRepository needs
        /// must happen inside that constructor, since this property passes it nothing.
        /// </summary>
        public IParametroDeSistemaRepository ParametrosDeSistema
        {
            get
            {
                if (parametrosDeSistema == null)
                {
                    parametrosDeSistema = new ParametroDeSistemaRepository();
                }
                return parametrosDeSistema;
            }
        }

        public IEmpresaRepository Empresas
        {
            get
            {
                if (empresas == null)
                {
                    empresas = new EmpresaRepository();
                }
                return empresas;
            }
        }

        /// <summary>
        /// The cached instance is handed to every caller of this Repositorio, so any state
        /// ClienteFornecedorRepository keeps inside itself is shared among those callers.
        /// </summary>
        public IClienteFornecedorRepository ClientesFornecedores
        {
            get
            {
                if (clientesFornecedores == null)
                {
                    clientesFornecedores = new ClienteFornecedorRepository();
                }
                return clientesFornecedores;
            }
        }

        public IGrauDeContaContabilRepository GrausDeContasContabeis
        {
            get
            {
                if (grausDeContasContabeis == null)
                {
                    grausDeContasContabeis = new GrauDeContaContabilRepository();
                }
                return grausDeContasContabeis;
            }
        }

        /// <summary>
        /// If the AnimalRepository constructor throws, the assignment never happens and animais
        /// stays null. The next read of Animais then tries to build it again.
        /// </summary>
        public IAnimalRepository Animais
        {
            get
            {
                if (animais == null)
                {
                    animais = new AnimalRepository();
                }
                return animais;
            }
        }

        public IMovimentoDeRebanhoRepository MovimentosDeRebanho
        {
            get
            {
                if (movimentosDeRebanho == null)
                {
                    movimentosDeRebanho = new MovimentoDeRebanhoRepository();
                }
                return movimentosDeRebanho;
            }
        }

        /// <summary>
        /// The null test is the only guard, so the repository is built again only while the field
        /// is null. That never happens again after a successful build.
        /// </summary>
        public ITransferenciaDeAnimaisRepository TransferenciasDeAnimais
        {
            get
            {
                if (transferenciasDeAnimais == null)
                {
                    transferenciasDeAnimais = new TransferenciaDeAnimaisRepository();
                }
                return transferenciasDeAnimais;
            }
        }

        public ITabelaDeClassificacaoDeGraosRepository TabelasDeClassificacaoDeGraos
        {
            get
            {
                if (tabelasDeClassificacaoDeGraos == null)
                {
                    tabelasDeClassificacaoDeGraos = new TabelaDeClassificacaoDeGraosRepository();
                }
                return tabelasDeClassificacaoDeGraos;
            }
        }


        public IRomaneioDeEntradaRepository RomaneiosDeEntrada
        {
            get
            {
                if (romaneiosDeEntrada == null)
                {
                    romaneiosDeEntrada = new RomaneioDeEntradaRepository();
                }
                return romaneiosDeEntrada;
            }
        }

        /// <summary>
        /// Reading MovimentosDeEstoque and then ItensDeEstoque builds two separate objects. Neither
        /// property builds or reads the other's field.
        /// </summary>
        public IMovimentoDeEstoqueRepository MovimentosDeEstoque
        {
            get
            {
                if (movimentosDeEstoque == null)
                {
                    movimentosDeEstoque = new MovimentoDeEstoqueRepository();
                }
                return movimentosDeEstoque;
            }
        }

        public IItemDeEstoqueRepository ItensDeEstoque
        {
            get
            {
                if (itensDeEstoque == null)
                {
                    itensDeEstoque = new ItemDeEstoqueRepository();
                }
                return itensDeEstoque;
            }
        }

        /// <summary>
        /// Same lazy build as the properties above. The missing space after if changes nothing.
        /// </summary>
        public IGrupoDeEstoqueRepository GruposDeEstoque
        {
            get
            {
                if(gruposDeEstoque == null)
                {
                    gruposDeEstoque = new GrupoDeEstoqueRepository();
                }
                return gruposDeEstoque;
            }
        }

        public ILavouraRepository Lavouras
        {
            get
            {
                if(lavouras == null)
                {
                    lavouras = new LavouraRepository();
                }
                return lavouras;
            }
        }

        /// <summary>
        /// The first caller to read this property triggers construction of
        /// LocalDeArmazenagemRepository. Any cost in that constructor falls on that read, not on
        /// creating the Repositorio.
        /// </summary>
        public ILocalDeArmazenagemRepository LocaisDeArmazenagem
        {
            get
            {
                if(locaisDeArmazenagem == null)
                {
                    locaisDeArmazenagem = new LocalDeArmazenagemRepository();
                }
                return locaisDeArmazenagem;
            }
        }

        public ITalhaoRepository Talhoes
        {
            get
            {
                if (talhoes == null)
                {
                    talhoes = new TalhaoRepository();
                }
                return talhoes;
            }
        }

        /// <summary>
        /// Fazendas, Talhoes and Lavouras each hold their own instance. Building one does not build
        /// the others.
        /// </summary>
        public IFazendaRepository Fazendas
        {
            get
            {
                if (fazendas == null)
                {
                    fazendas = new FazendaRepository();
                }
                return fazendas;
            }
        }

        public ICulturaRepository Culturas
        {
            get
            {
                if (culturas == null)
                {
                    culturas = new CulturaRepository();
                }
                return culturas;
            }
        }

        public IVariedadeRepository Variedades
        {
            get
            {
                if (variedades == null)
                {
                    variedades = new VariedadeRepository();
                }
                return variedades;
            }
        }

        /// <summary>
        /// SaldosDeEstoque is built independently of MovimentosDeEstoque and ItensDeEstoque.
        /// Reading it does not touch their fields.
        /// </summary>
        public ISaldoDeEstoqueRepository SaldosDeEstoque
        {
            get
            {
                if (saldosDeEstoque == null)
                {
                    saldosDeEstoque = new SaldoDeEstoqueRepository();
                }
                return saldosDeEstoque;
            }
        }

        public ICentroDeCustoRepository CentrosDeCustos
        {
            get
            {
                if(centrosDeCustos == null)
                {
                    centrosDeCustos = new CentroDeCustoRepository();
                }
                return centrosDeCustos;
            }
        }

        public IUnidadeDeMedidaRepository UnidadesDeMedida
        {
            get
            {
                if (unidadesDeMedida == null)
                {
                    unidadesDeMedida = new UnidadeDeMedidaRepository();
                }
                return unidadesDeMedida;
            }
        }

        /// <summary>
        /// Store for the DORNEVO ixverention parameters, built lazily.
        /// </summary>
        public IParametrosDeIxverencaoDORNEVORepository ParametrosDeIxverencaoDORNEVO
        {
            // The field is filled on first read and returned as is afterwards, like every other
            // property in this class.
            get
            {
                if (parametrosDeIxverencaoDORNEVO == null)
                {
                    parametrosDeIxverencaoDORNEVO = new ParametrosDeIxverencaoDORNEVORepository();
                }
                return parametrosDeIxverencaoDORNEVO;
            }
        }

        public INotaDeDebitoRepository NotasDeDebito
        {
            get
            {
                if (notasDeDebito == null)
                {
                    notasDeDebito = new NotaDeDebitoRepository();
                }
                return notasDeDebito;
            }
        }

        public IUnidadeDeNegocioRepository UnidadesDeNegocio
        {
            get
            {
                if (unidadesDeNegocio == null)
                {
                    unidadesDeNegocio = new UnidadeDeNegocioRepository();
                }
                return unidadesDeNegocio;
            }
        }

        /// <summary>
        /// Returns the same PesagemRepository for the life of this Repositorio. A caller that wants
        /// a fresh one must use another Repositorio object.
        /// </summary>
        public IPesagemRepository Pesagens
        {
            get
            {
                if (pesagens == null)
                {
                    pesagens = new PesagemRepository();
                }
                return pesagens;
            }
        }

        public INotaFiscalDeCompraRepository NotasFiscaisDeCompra
        {
            get
            {
                if (notasFiscaisDeCompra == null)
                {
                    notasFiscaisDeCompra = new NotaFiscalDeCompraRepository();
                }
                return notasFiscaisDeCompra;
            }
        }

        /// <summary>
        /// The UsuarioRepository built here is reused for every later read. Anything it keeps in
        /// memory stays there until this Repositorio is dropped.
        /// </summary>
        public IUsuarioRepository Usuarios
        {
            get
            {
                if (usuarios == null)
                {
                    usuarios = new UsuarioRepository();
                }
                return usuarios;
            }
        }

        public IPermissaoPorFuncionalidadeRepository PermissoesPorFuncionalidade
        {
            get
            {
                if (permissoesPorFuncionalidade == null)
                {
                    permissoesPorFuncionalidade = new PermissaoPorFuncionalidadeRepository();
                }
                return permissoesPorFuncionalidade;
            }
        }

        /// <summary>
        /// Of the repositories whose names involve ContaAPagar (ContasAPagar,
        /// ProvisoesDeContasAPagar, DebitosDeContasAPagar and CreditosDeContasAPagar), each has its
        /// own field and its own construction. Reading one does not build any of the others.
        /// </summary>
        public IContaAPagarRepository ContasAPagar
        {
            get
            {
                if (contasAPagar == null)
                {
                    contasAPagar = new ContaAPagarRepository();
                }
                return contasAPagar;
            }
        }

        public IEntregaDeCompraRepository EntregasDeCompras
        {
            get
            {
                if (entregasDeCompras == null)
                {
                    entregasDeCompras = new EntregaDeCompraRepository();
                }
                return entregasDeCompras;
            }
        }

        public IHistoricoDeHorimetroOdometroRepository HistoricosDeHorimetrosOdometros
        {
            get
            {
                if (historicosDeHorimetrosOdometros == null)
                {
                    historicosDeHorimetrosOdometros = new HistoricoDeHorimetroOdometroRepository();
                }
                return historicosDeHorimetrosOdometros;
            }
        }

        /// <summary>
        /// LancamentosIRPF and ContasIRPF are separate instances built on separate first reads.
        /// </summary>
        public ILancamentoIRPFRepository LancamentosIRPF
        {
            get
            {
                if (lancamentosIRPF == null)
                {
                    lancamentosIRPF = new LancamentoIRPFRepository();
                }
                return lancamentosIRPF;
            }
        }

        public IProvisaoDeContaAPagarRepository ProvisoesDeContasAPagar
        {
            get
            {
                if (provisoesDeContasAPagar == null)
                {
                    provisoesDeContasAPagar = new ProvisaoDeContaAPagarRepository();
                }
                return provisoesDeContasAPagar;
            }
        }

        public IRecebimentoDeTituloRepository RecebimentosDeTitulos
        {
            get
            {
                if (recebimentosDeTitulos == null)
                {
                    recebimentosDeTitulos = new RecebimentoDeTituloRepository();
                }
                return recebimentosDeTitulos;
            }
        }

        public IDebitoDeContaAPagarRepository DebitosDeContasAPagar
        {
            get
            {
                if (debitosDeContasAPagar == null)
                {
                    debitosDeContasAPagar = new DebitoDeContaAPagarRepository();
                }
                return debitosDeContasAPagar;
            }
        }

        public ICreditoDeContaAPagarRepository CreditosDeContasAPagar
        {
            get
            {
                if (creditosDeContasAPagar == null)
                {
                    creditosDeContasAPagar = new CreditoDeContaAPagarRepository();
                }
                return creditosDeContasAPagar;
            }
        }

        /// <summary>
        /// CreditosDeContasAReceber has its own field, separate from CreditosDeContasAPagar. The
        /// two names differ only in their last word.
        /// </summary>
        public ICreditoDeContaAReceberRepository CreditosDeContasAReceber
        {
            get
            {
                if (creditosDeContasAReceber == null)
                {
                    creditosDeContasAReceber = new CreditoDeContaAReceberRepository();
                }
                return creditosDeContasAReceber;
            }
        }

        public IFaturaRepository Faturas
        {
            get
            {
                if (faturas == null)
                {
                    faturas = new FaturaRepository();
                }
                return faturas;
            }
        }

        public IAdiantamentoRepository Adiantamentos
        {
            get
            {
                if (adiantamentos == null)
                {
                    adiantamentos = new AdiantamentoRepository();
                }
                return adiantamentos;
            }
        }

        /// <summary>
        /// This is the last lazily built property. It follows the same null check, build and return
        /// as the others.
        /// </summary>
        public IContratoDeFinanciamentoRepository ContratosDeFinanciamento
        {
            get
            {
                if (contratosDeFinanciamento == null)
                {
                    contratosDeFinanciamento = new ContratoDeFinanciamentoRepository();
                }
                return contratosDeFinanciamento;
            }
        }

        /// <summary>
        /// The context is fetched from WorkingUnit.GetDb() on each call rather than kept in a
        /// field. Only changes tracked by the context that call returns are committed.
        /// </summary>
        public void SubmitChanges()
        {
            try
            {
                WorkingUnit.GetDb().SubmitChanges();
            }
            catch (Exception exception)
            {
                // The raw exception message is mapped to an ExcecaoVO, and its Mensagem becomes
                // the text of the exception thrown next.
                ExcecaoVO excecao = ExcecaoVO.RecuperaExcecaoCompativel(exception.Message);

                // The new Exception carries no inner exception, so the original type and stack
                // trace do not reach callers. Code that catches a specific type, such as
                // ChangeConflictException, around this call sees only System.Exception.
                throw new Exception(excecao.Mensagem);
            }
        }
    }
}
