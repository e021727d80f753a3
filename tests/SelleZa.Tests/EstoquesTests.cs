/*
 * Runs the stock service end to end. Each test calls IEstoquesService through a WCF client of the
 * shared HostFixture and checks the outcome through the same service, reading the database
 * directly with HostFixture.NoBanco only where the service returns no id. CenarioDeEstoques builds
 * the fixed rows once per run: company, supplier, four accounts, stock group, storage location and
 * cost centre. It writes them through the program's repositories, each inside a WorkingUnit
 * transaction. Tests hang new items, locations and names (from NovoNumero or Unico) on it, so
 * balances asserted in one test are never touched by another. Most tests save, query, act, check
 * the balance, delete, and then expect a FaultException with a fixed message on a repeated delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.bo;
using Domain.constants;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>
    /// The rows the stock jobs rest on (an accounting account, a stock group, a storage location of the
    /// purchasing scenario's company), made once per run with the program's own repositories.
    /// </summary>
    public class CenarioDeEstoques
    {
        /// <summary>
        /// Seeded from a new GUID's hash, so separate runs draw different numbers. The same object
        /// is the lock in Do.
        /// </summary>
        private static readonly Random Sorteio = new Random(Guid.NewGuid().GetHashCode());
        /// <summary>
        /// The one scenario of the run, built lazily by Do and shared by every test that asks for
        /// it.
        /// </summary>
        private static CenarioDeEstoques unico;
        /// <summary>
        /// Counter behind NovoNumero. It starts at a random value drawn in the constructor and is
        /// only changed through Interlocked.
        /// </summary>
        private int proximoNumero;

        /// <summary>
        /// Random run number in [0, 2000000000), since Next excludes its upper bound. It suffixes
        /// every name and feeds the CNPJs and account classifications, so rows from different runs
        /// do not collide. It is an instance initializer, so it is drawn before the constructor
        /// body uses it.
        /// </summary>
        public readonly int Execucao = Sorteio.Next(0, 2000000000);
        public readonly EmpresaBO Empresa;
        public readonly ClienteFornecedorBO Fornecedor;
        public readonly int IdContaContabil;
        public readonly int IdContaContrapartida;
        public readonly int IdContaDeCustos;
        public readonly int IdContaDeReceita;
        public readonly int IdGrupo;
        public readonly int IdLocal;
        public readonly int IdAnoAgricola;
        public readonly int IdCentroDeCusto;

        /// <summary>
        /// Returns the shared scenario, creating it on the first call. The constructor runs inside
        /// the lock, so concurrent first calls build it only once, and the Sorteio draws made
        /// during construction (Execucao and proximoNumero) happen under the same lock. The host
        /// argument is passed by every caller, but the scenario is built only from the static
        /// HostFixture helpers.
        /// </summary>
        public static CenarioDeEstoques Do(HostFixture host)
        {
            lock (Sorteio)
            {
                return unico ?? (unico = new CenarioDeEstoques());
            }
        }

        private CenarioDeEstoques()
        {
            // The starting point lies in [100000, 900000000). NovoNumero's values stay well inside
            // int range for any realistic number of calls, and are used as name suffixes and as
            // account short codes.
            proximoNumero = Sorteio.Next(100000, 900000000);
            // D10 pads Execucao to ten digits, which always suffices because it is below
            // 2000000000. "71" and "01" follow, giving fourteen digits. For example, 12345 gives
            // "0000012345" + "71" + "01" = "00000123457101". The supplier uses 72 in the same
            // place, so the two numbers differ.
            string cnpj = string.Format("{0:D10}{1:D2}01", Execucao, 71);
            // The object returned here is discarded. Empresa is read back below by its run-unique
            // name, so the field holds the row as ListaEmpresas returns it.
            HostFixture.NoBanco(() =>
            {
                var empresa = new EmpresaBO { Nome = "ESTOQUES " + Execucao, RazaoSocial = "ESTOQUES TESTE " + Execucao, CnpjCpf = cnpj, Ativa = true, Natureza = "Jurídica", Enderecos = new Domain.type.ExtendedBindingList<EmpresaBO.Endereco>() };
                // Every repository write in this class sits between StartTransaction and
                // CommitTransaction on WorkingUnit, inside a NoBanco call.
                WorkingUnit.StartTransaction();
                new EmpresaRepository().SalvaEmpresa(empresa);
                WorkingUnit.CommitTransaction();
                return empresa;
            });
            // First throws if no company carries this run's name. This can only happen if the save
            // above did not persist.
            Empresa = HostFixture.NoBanco(() => new EmpresaRepository().ListaEmpresas().First(e => e.Nome == "ESTOQUES " + Execucao));
            Fornecedor = HostFixture.NoBanco(() =>
            {
                // The supplier's CNPJ differs from the company's only in the "72" pair. The
                // category and bank account lists are set empty rather than left null.
                var clifor = new ClienteFornecedorBO { Nome = "FORNECEDOR ESTOQUES " + Execucao, Juridica = true, Cnpj = string.Format("{0:D10}{1:D2}01", Execucao, 72), Ativo = true, IsFornecedor = true, IdMunicipio = 1, FormaDeLancamentoDosRebates = FormasDeLancamentoDeRebates.NaoSeAplica, IdsCategorias = new List<int>(), ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente>() };
                WorkingUnit.StartTransaction();
                new ClienteFornecedorRepository().SalvaClienteFornecedor(clifor);
                WorkingUnit.CommitTransaction();
                return clifor;
            });
            // The sequences 1 to 4 make the classifications "9.<Execucao>.1" to "9.<Execucao>.4"
            // distinct within the run.
            IdContaContabil = NovaConta("ESTOQUES", 1);
            IdContaContrapartida = NovaConta("CONTRAPARTIDA", 2);
            IdContaDeCustos = NovaConta("CUSTOS", 3, true); // an expense account (DRE group DESPESAS) takes cost centres
            IdContaDeReceita = NovaConta("RECEITA", 4);
            IdGrupo = HostFixture.NoBanco(() =>
            {
                // The accounts must exist first: the group takes the stock account and uses the
                // counterpart account as its cost/expense account.
                var grupo = new GrupoDeEstoqueBO { Nome = "GRUPO " + Execucao, Ativo = true, IdContaContabil = IdContaContabil, IdCustoDespesa = IdContaContrapartida };
                WorkingUnit.StartTransaction();
                new GrupoDeEstoqueRepository().SalvaGrupo(grupo);
                WorkingUnit.CommitTransaction();
                return grupo.Id;
            });
            // NovoLocal reads Empresa.Id, so it can only be called after Empresa has been loaded.
            IdLocal = NovoLocal("DEPOSITO");
            // The crop year is taken from the purchasing scenario's lookup for today's date, so
            // both scenarios share it.
            IdAnoAgricola = CenarioDeComprasEVendas.AnoAgricola(DateTime.Today);
            IdCentroDeCusto = HostFixture.NoBanco(() =>
            {
                // The cost centre is used by the requisitions and by the technical-loss postings.
                // The latter also use the expense account, which accepts cost centres.
                var centro = new CentroDeCustoBO { Nome = "OFICINA " + Execucao, Ativo = true, Tipo = "Auxiliar", Origem = "Manual" };
                WorkingUnit.StartTransaction();
                new CentroDeCustoRepository().SalvaCentro(centro);
                WorkingUnit.CommitTransaction();
                return centro.Id;
            });
        }

        /// <summary>
        /// Creates a two-level account. With exigeCentroDeCustos it is placed in the DESPESAS DRE
        /// group, otherwise in none. It is inserted straight through the LINQ table rather than a
        /// repository save. AtualizaCache runs after the commit, so it sees the new row; the
        /// advance test later reads the revenue account back through ConsultaConta.
        /// </summary>
        private int NovaConta(string nome, int sequencia, bool exigeCentroDeCustos = false)
        {
            return HostFixture.NoBanco(() =>
            {
                // Analytic: the chart the accounting tests set up has two levels.
                var conta = new ContaContabil { Nome = nome + " " + Execucao, Natureza = "Devedora", Grau = 2, Classificacao = "9." + Execucao + "." + sequencia, Ativa = true, GrupoDoDRE = exigeCentroDeCustos ? "DESPESAS" : null, CodigoReduzido = NovoNumero() };
                // InsertOnSubmit only queues the row. SubmitChanges writes it before the commit,
                // and conta.Id is read after both.
                WorkingUnit.StartTransaction();
                WorkingUnit.GetDb().GetTable<ContaContabil>().InsertOnSubmit(conta);
                WorkingUnit.GetDb().SubmitChanges();
                WorkingUnit.CommitTransaction();
                new ContaContabilRepository().AtualizaCache();
                return conta.Id;
            });
        }

        /// <summary>A number no other test of this run uses.</summary>
        public int NovoNumero()
        {
            // Interlocked.Increment keeps numbers distinct even when tests of the run draw them
            // concurrently. Each call returns the previous value plus one, so the first call
            // returns the drawn start + 1.
            return Interlocked.Increment(ref proximoNumero);
        }

        /// <summary>A new storage location of the scenario's company, open to the session user (ADMIN, id 1).</summary>
        public int NovoLocal(string nome)
        {
            // Each call creates a separate location with its own numbered name. It stores both
            // inputs and grain, so items of any type used in these tests can be held there.
            return HostFixture.NoBanco(() =>
            {
                var local = new LocalDeArmazenagemBO { Nome = nome + " " + NovoNumero(), IdEmpresa = Empresa.Id, ArmazenaInsumos = true, ArmazenaGraos = true, IdsUsuariosAutorizados = new List<int> { 1 } };
                WorkingUnit.StartTransaction();
                new LocalDeArmazenagemRepository().SalvaLocal(local);
                WorkingUnit.CommitTransaction();
                return local.Id;
            });
        }

        /// <summary>A direct material requisition of one item from the scenario's location, awaiting approval.</summary>
        public RequisicaoDeMaterialBO NovaRequisicao(int idItem, decimal quantidade, string requisitante)
        {
            // Builds the requisition in memory only; the caller saves it through the service. The
            // item uses unit 1 and destination "Consumo". Ordens, Movimentos and Lavouras are
            // empty lists rather than null.
            return new RequisicaoDeMaterialBO
            {
                IdLocalDeArmazenagem = IdLocal,
                IdCentroDeCusto = IdCentroDeCusto,
                IdAnoAgricola = IdAnoAgricola,
                NomeRequisitante = requisitante,
                DataDeEmissao = DateTime.Today,
                Situacao = RequisicaoDeMaterialBO.AguardandoAprovacao,
                Origem = "Direta",
                Itens = new List<RequisicaoDeMaterialBO.Item> { new RequisicaoDeMaterialBO.Item { IdItemDeEstoque = idItem, IdUnidadeDeMedida = 1, Quantidade = quantidade, Destino = "Consumo" } },
                Ordens = new List<RequisicaoDeMaterialBO.Ordem>(),
                Movimentos = new List<RequisicaoDeMaterialBO.Movimento>(),
                Lavouras = new List<RequisicaoDeMaterialBO.Lavoura>()
            };
        }

        /// <summary>A new stock item of the scenario's group, in the seeded unit.</summary>
        public int NovoItem(string nome, TipoDeEstoque tipo, bool porLote = false)
        {
            // Both IdTipo and the Tipo object are set. porLote switches on lot control, which
            // ListaLotes* and lot-filtered balances depend on.
            return HostFixture.NoBanco(() =>
            {
                var item = new ItemDeEstoqueBO { Nome = nome + " " + NovoNumero(), Ativo = true, IdGrupo = IdGrupo, IdUnidade = 1, IdTipo = tipo.Id, Tipo = tipo, ControlarEstoquePorLote = porLote };
                WorkingUnit.StartTransaction();
                new ItemDeEstoqueRepository().SalvaItem(item);
                WorkingUnit.CommitTransaction();
                return item.Id;
            });
        }
    }

    /// <summary>The stock jobs of IEstoquesService, through a WCF client of the running host.</summary>
    [Collection("Host")]
    public class EstoquesTests
    {
        /// <summary>
        /// Shared through the xunit "Host" collection. xunit builds a new class instance per test,
        /// so each test gets its own client but the same host.
        /// </summary>
        private readonly HostFixture host;
        /// <summary>
        /// Client channel for the "EstoquesService" endpoint, created for this test instance.
        /// </summary>
        private readonly IEstoquesService servico;

        public EstoquesTests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IEstoquesService>("EstoquesService");
        }

        /// <summary>
        /// Session id of the host's logged-in user, passed as the first argument of every service
        /// call.
        /// </summary>
        private string Sid
        {
            get { return host.SessionId; }
        }

        /// <summary>
        /// Prefix plus a space plus the first ten uppercase hex digits of a new GUID, for example
        /// "SILO 3F2A9C01BD".
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();
        }

        /// <summary>
        /// Six hex characters of a GUID give a fresh abbreviation. The unit is saved, found in the
        /// listing with that abbreviation, then gone from it after deletion.
        /// </summary>
        [Fact]
        public void UnidadeDeMedidaSalvaListadaEExcluida()
        {
            string abreviatura = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var id = servico.SalvaUnidadeDeMedida(Sid, new UnidadeDeMedidaBO { Abreviatura = abreviatura, Multiplo = 1M }).Id;
            Assert.True(id > 0);
            Assert.Contains(servico.ListaUnidadesDeMedida(Sid), u => u.Id == id && u.Abreviatura == abreviatura);

            servico.ExcluiUnidadeDeMedida(Sid, id);
            Assert.DoesNotContain(servico.ListaUnidadesDeMedida(Sid), u => u.Id == id);
        }
        /// <summary>
        /// The group is saved without a cost/expense account. The second delete of the same id must
        /// fault with a message naming the id.
        /// </summary>
        [Fact]
        public void GrupoDeEstoqueSalvoListadoEExcluido()
        {
            var cenario = CenarioDeEstoques.Do(host);
            string nome = Unico("GRUPO");
            var grupo = new GrupoDeEstoqueBO { Nome = nome, Ativo = true, IdContaContabil = cenario.IdContaContabil };
            var id = servico.SalvaGrupoDeEstoque(Sid, grupo).Id;
            Assert.True(id > 0);
            Assert.Contains(servico.ListaGruposDeEstoque(Sid), g => g.Id == id && g.Nome == nome);

            servico.ExcluiGrupoDeEstoque(Sid, id);
            Assert.DoesNotContain(servico.ListaGruposDeEstoque(Sid), g => g.Id == id);
            // ThrowsAny also accepts subclasses, so a typed FaultException<T> passes as well.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiGrupoDeEstoque(Sid, id));
            Assert.Equal(string.Format("Grupo {0} não encontrado!", id), erro.Message);
        }

        /// <summary>
        /// A Peca item appears in the group's listing and in the full listing. It must not appear
        /// among non-agricultural products.
        /// </summary>
        [Fact]
        public void ItemDeEstoqueSalvoListadoNoGrupoEExcluido()
        {
            var cenario = CenarioDeEstoques.Do(host);
            string nome = Unico("PARAFUSO");
            var item = new ItemDeEstoqueBO { Nome = nome, Ativo = true, IdGrupo = cenario.IdGrupo, IdUnidade = 1, IdTipo = TipoDeEstoque.Peca.Id };
            var id = servico.SalvaItemDeEstoque(Sid, item).Id;
            Assert.True(id > 0);
            Assert.Contains(servico.ListaItensDeEstoqueDoGrupo(Sid, cenario.IdGrupo), i => i.Id == id && i.Nome == nome);
            Assert.Contains(servico.ListaItensDeEstoque(Sid), i => i.Id == id);
            Assert.DoesNotContain(servico.ListaProdutosNaoAgricolas(Sid), i => i.Id == id);

            servico.ExcluiItemDeEstoque(Sid, id);
            Assert.DoesNotContain(servico.ListaItensDeEstoque(Sid), i => i.Id == id);
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiItemDeEstoque(Sid, id));
            Assert.Equal(string.Format("Item {0} não encontrado!", id), erro.Message);
        }

        /// <summary>
        /// Maps a new supplier abbreviation to unit 1. The listing must echo the supplier id and
        /// fill in the unit's own abbreviation, checked only as non-empty.
        /// </summary>
        [Fact]
        public void UnidadeDeMedidaDeFornecedorSalvaEListada()
        {
            var cenario = CenarioDeEstoques.Do(host);
            string original = Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();
            servico.SalvaUnidadeDeMedidaDeFornecedor(Sid, new UnidadesDeMedidaDeFornecedorDTO.Item { IdFornecedor = cenario.Fornecedor.Id, AbreviaturaOriginal = original, IdUnidade = 1 });
            var unidades = servico.ListaUnidadesDeMedidaDeFornecedor(Sid, cenario.Fornecedor.Id);
            Assert.Equal(cenario.Fornecedor.Id, unidades.IdFornecedor);
            Assert.Contains(unidades.Itens, u => u.AbreviaturaOriginal == original && u.IdUnidade == 1 && !string.IsNullOrEmpty(u.Abreviatura));
        }

        /// <summary>
        /// The location is first open to user 1, so it appears in the permitted listing. It is then
        /// re-saved with no authorised users and must drop out of that listing while staying in the
        /// full one.
        /// </summary>
        [Fact]
        public void LocalDeArmazenagemSalvoPermitidoEExcluido()
        {
            var cenario = CenarioDeEstoques.Do(host);
            string nome = Unico("SILO");
            var local = new LocalDeArmazenagemBO { Nome = nome, IdEmpresa = cenario.Empresa.Id, ArmazenaGraos = true, IdsUsuariosAutorizados = new List<int> { 1 } };
            var id = servico.SalvaLocalDeArmazenagem(Sid, local).Id;
            Assert.True(id > 0);
            Assert.Contains(servico.ListaLocaisDeArmazenagem(Sid), l => l.Id == id && l.Nome == nome);
            Assert.Contains(servico.ListaLocaisDeArmazenagemPermitidos(Sid), l => l.Id == id);

            // The object from the first save was not kept, so the id is copied back onto the local
            // instance before it is saved again.
            local.Id = id;
            local.IdsUsuariosAutorizados = new List<int>();
            // The update carries the row's current TimeStamp, read from the listing.
            local.TimeStamp = servico.ListaLocaisDeArmazenagem(Sid).First(l => l.Id == id).TimeStamp;
            servico.SalvaLocalDeArmazenagem(Sid, local);
            Assert.DoesNotContain(servico.ListaLocaisDeArmazenagemPermitidos(Sid), l => l.Id == id);

            // ExcluiLocalDeArmazenagem returns a flag; the first delete must return true, and a
            // second one must fault.
            Assert.True(servico.ExcluiLocalDeArmazenagem(Sid, id));
            Assert.DoesNotContain(servico.ListaLocaisDeArmazenagem(Sid), l => l.Id == id);
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiLocalDeArmazenagem(Sid, id));
            Assert.Equal("Local de armazenagem não encontrado!", erro.Message);
        }
        /// <summary>Opening balance of a new item in the scenario's location, through the service.</summary>
        private void Implanta(int idItem, DateTime data, decimal quantidade, decimal valor, int? idLocal = null)
        {
            // Goes through the host's ImplantaEstoque helper rather than servico. It defaults to
            // the scenario's main location when idLocal is null.
            host.ImplantaEstoque(idItem, idLocal ?? CenarioDeEstoques.Do(host).IdLocal, data, quantidade, valor);
        }

        /// <summary>
        /// The item is fresh, so its only stock is this opening balance of 10 units worth 50, dated
        /// ten days back.
        /// </summary>
        [Fact]
        public void ImplantacaoDeSaldoApareceNosSaldosENoRelatorio()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idItem = cenario.NovoItem("ADUBO", TipoDeEstoque.Insumo);
            var data = DateTime.Today.AddDays(-10);
            Implanta(idItem, data, 10M, 50M);

            var atual = servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null);
            Assert.Equal(10M, atual.Quantidade);
            Assert.Equal(50M, atual.Valor);
            Assert.Contains(servico.ListaSaldosDeEstoqueDoItem(Sid, idItem, DateTime.Today), s => s.IdLocal == cenario.IdLocal && s.Quantidade == 10M);
            // The day before the opening balance may return rows, but none with a non-zero
            // quantity. An empty result also passes.
            Assert.DoesNotContain(servico.ListaSaldosDeEstoqueDoItem(Sid, idItem, data.AddDays(-1)), s => s.Quantidade != 0M);

            var porLocal = servico.ListaSaldosEmEstoquePorLocal(Sid, new[] { cenario.IdLocal }, idItem, DateTime.Today);
            Assert.Contains(porLocal, s => s.IdLocal == cenario.IdLocal && s.Quantidade == 10M && s.Valor == 50M);

            var filtro = new FiltroDoRelatorioDeEstoqueDTO { DataReferencia = DateTime.Today, IdsLocaisDeArmazenagem = new List<int> { cenario.IdLocal }, IdsGruposDeEstoque = new List<int> { cenario.IdGrupo } };
            var relatorio = servico.ConsultaRelatorioDeEstoque(Sid, filtro);
            // Single fails if the report holds the item twice for this group and location. The
            // average cost is 50 / 10 = 5.
            var linha = Assert.Single(relatorio.Details, d => d.IdItemDeEstoque == idItem);
            Assert.Equal(10M, linha.Quantidade);
            Assert.Equal(5M, linha.CustoMedio);

            // A second opening balance for the same item and location must fault, even with other
            // figures.
            var erro = Assert.ThrowsAny<FaultException>(() => Implanta(idItem, data, 1M, 1M));
            Assert.Equal("Saldo já implantado.", erro.Message);
        }

        /// <summary>
        /// Walks a requisition through its states. Closing before approval faults. Approval is
        /// allowed once. Closing then reopening returns it to Aprovada. Reopening an open one
        /// faults. After its movements are cleared it can be deleted, after which
        /// ConsultaRequisicaoDeMaterial returns null.
        /// </summary>
        [Fact]
        public void RequisicaoDeMaterialAprovadaEncerradaReabertaEExcluida()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idItem = cenario.NovoItem("FILTRO", TipoDeEstoque.Peca);
            string requisitante = Unico("REQUISITANTE");
            int id = servico.SalvaRequisicaoDeMaterial(Sid, cenario.NovaRequisicao(idItem, 5M, requisitante)).Id;
            Assert.True(id > 0);

            var consultada = servico.ConsultaRequisicaoDeMaterial(Sid, id);
            Assert.Equal(requisitante, consultada.NomeRequisitante);
            Assert.Equal(RequisicaoDeMaterialBO.AguardandoAprovacao, consultada.Situacao);
            var item = Assert.Single(consultada.Itens);
            Assert.Equal(5M, item.Quantidade);
            // The requisitioner's name, unique to this test, must be offered among the known names
            // once the requisition is saved.
            Assert.Contains(requisitante, servico.ListaNomesDeRequisitantes(Sid));
            // The three flags are all set, so the listing covers the waiting requisition whether
            // or not stock exists for it.
            var filtro = new FiltroDeRequisicoesDeMateriaisDTO { FiltrarAguardando = true, FiltrarComSaldo = true, FiltrarSemSaldo = true };
            Assert.Contains(servico.ListaRequisicoesDeMateriais(Sid, filtro), r => r.Id == id);

            var naoAprovada = Assert.ThrowsAny<FaultException>(() => servico.EncerraRequisicaoDeMaterial(Sid, id));
            Assert.Equal("Requisição ainda não aprovada!", naoAprovada.Message);
            servico.AprovaRequisicaoDeMaterial(Sid, id);
            Assert.Equal(RequisicaoDeMaterialBO.Aprovada, servico.ConsultaRequisicaoDeMaterial(Sid, id).Situacao);
            var jaAprovada = Assert.ThrowsAny<FaultException>(() => servico.AprovaRequisicaoDeMaterial(Sid, id));
            Assert.Equal("Requisição já aprovada!", jaAprovada.Message);

            servico.EncerraRequisicaoDeMaterial(Sid, id);
            Assert.Equal(RequisicaoDeMaterialBO.Encerrada, servico.ConsultaRequisicaoDeMaterial(Sid, id).Situacao);
            servico.ReabreRequisicaoDeMaterial(Sid, id);
            Assert.Equal(RequisicaoDeMaterialBO.Aprovada, servico.ConsultaRequisicaoDeMaterial(Sid, id).Situacao);
            var naoEncerrada = Assert.ThrowsAny<FaultException>(() => servico.ReabreRequisicaoDeMaterial(Sid, id));
            Assert.Equal("Requisição não encerrada!", naoEncerrada.Message);

            // An empty id array is sent; the requisition has no movements at this point.
            servico.ExcluiMovimentosDeRequisicaoDeMaterial(Sid, id, new int[0]);
            servico.ExcluiRequisicaoDeMaterial(Sid, id);
            Assert.Null(servico.ConsultaRequisicaoDeMaterial(Sid, id));
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiRequisicaoDeMaterial(Sid, id));
            Assert.Equal(string.Format("Requisição {0} não encontrada!", id), erro.Message);
        }
        /// <summary>
        /// Opening balance of 20 units worth 100 gives a unit cost of 5. Withdrawing 5 leaves 15
        /// and values the movement at 5 × 5 = 25. Returning 2 brings the stock to 17 and gives the
        /// requisition a second movement.
        /// </summary>
        [Fact]
        public void RetiradaEDevolucaoMovemOSaldoDaRequisicao()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idItem = cenario.NovoItem("OLEO", TipoDeEstoque.Combustivel);
            Implanta(idItem, DateTime.Today.AddDays(-5), 20M, 100M);
            var requisicao = cenario.NovaRequisicao(idItem, 8M, Unico("MECANICO"));
            int id = servico.SalvaRequisicaoDeMaterial(Sid, requisicao).Id;
            servico.AprovaRequisicaoDeMaterial(Sid, id);

            var retirada = new RetiradaDeMaterialBO
            {
                Data = DateTime.Today,
                IdLocalDeArmazenagem = cenario.IdLocal,
                IdRequisicaoDeMaterial = id,
                Movimentos = new List<RetiradaDeMaterialBO.Movimento> { new RetiradaDeMaterialBO.Movimento { IdItem = idItem, Quantidade = 5M, IdContaDebito = cenario.IdContaDeCustos, DataEHora = DateTime.Now } }
            };
            servico.SalvaRetiradaDeEstoque(Sid, retirada);
            Assert.Equal(15M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null).Quantidade);
            var movimento = Assert.Single(servico.ConsultaRequisicaoDeMaterial(Sid, id).Movimentos);
            Assert.Equal(5M, movimento.Quantidade);
            Assert.Equal(25M, movimento.Valor);
            // This withdrawal is tied to the requisition, so the listing of withdrawals without
            // one must be empty for this fresh item and location.
            Assert.Empty(servico.ListaRetiradasSemRequisicao(Sid, idItem, cenario.IdLocal));

            var devolucao = new DevolucaoDeMaterialBO
            {
                Data = DateTime.Today,
                IdLocalDeArmazenagem = cenario.IdLocal,
                IdRequisicaoDeMaterial = id,
                Movimentos = new List<RetiradaDeMaterialBO.Movimento> { new RetiradaDeMaterialBO.Movimento { IdItem = idItem, Quantidade = 2M, IdContaDebito = cenario.IdContaDeCustos, DataEHora = DateTime.Now } }
            };
            servico.SalvaDevolucaoDeEstoque(Sid, devolucao);
            Assert.Equal(17M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null).Quantidade);
            Assert.Equal(2, servico.ConsultaRequisicaoDeMaterial(Sid, id).Movimentos.Count);

            // The same objects are re-sent with changed quantities. A withdrawal of 50 against 17
            // in stock must fault and leave the balance at 17.
            retirada.Movimentos[0].Quantidade = 50M;
            Assert.ThrowsAny<FaultException>(() => servico.SalvaRetiradaDeEstoque(Sid, retirada));
            Assert.Equal(17M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null).Quantidade);
            // A return of 4 would take returns to 2 + 4 = 6 against 5 withdrawn. The call must
            // fault and leave 17 in place.
            devolucao.Movimentos[0].Quantidade = 4M;
            Assert.ThrowsAny<FaultException>(() => servico.SalvaDevolucaoDeEstoque(Sid, devolucao));
            Assert.Equal(17M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null).Quantidade);

            // Taken from and returned to another location than the requisition's, the stock moves there.
            int idOutroLocal = cenario.NovoLocal("PATIO");
            // The other location starts at 10. Withdrawing 3 there and returning 1 leaves 10 − 3 +
            // 1 = 8, while the main location stays at 17.
            Implanta(idItem, DateTime.Today.AddDays(-5), 10M, 50M, idOutroLocal);
            retirada.IdLocalDeArmazenagem = devolucao.IdLocalDeArmazenagem = idOutroLocal;
            retirada.Movimentos[0].Quantidade = 3M;
            servico.SalvaRetiradaDeEstoque(Sid, retirada);
            devolucao.Movimentos[0].Quantidade = 1M;
            servico.SalvaDevolucaoDeEstoque(Sid, devolucao);
            Assert.Equal(8M, servico.ConsultaSaldoAtual(Sid, idOutroLocal, idItem, null).Quantidade);
            Assert.Equal(17M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null).Quantidade);
        }
        /// <summary>
        /// A manual ENTRADA of 4 units worth 40 (unit cost 10), credited 40 to the counterpart
        /// account. It is dated three days back, so it appears in the listing for that day only.
        /// </summary>
        [Fact]
        public void MovimentoDeEstoqueSalvoConsultadoEListadoNoPeriodo()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idItem = cenario.NovoItem("SEMENTE", TipoDeEstoque.Insumo);
            var data = DateTime.Today.AddDays(-3);
            var movimento = new MovimentoDeEstoque
            {
                State = Domain.type.State.NEW, IdItem = idItem, IdLocal = cenario.IdLocal, IdUsuario = 1, DataReferencia = data, DataEHora = DateTime.Now,
                Natureza = "ENTRADA", Historico = "ENTRADA AVULSA", NumeroDocumento = "MOV1", Quantidade = 4M, Valor = 40M, CustoMedio = 10M, Origem = "Movimento",
                IdUnidadeDeMedida = 1, Multiplo = 1M, NumeroDeVolumes = 4M, IdUnidadeDeVolume = 1, IdAnoAgricola = cenario.IdAnoAgricola,
                Partidas = new List<PartidaContabil> { new PartidaContabil { IdContaContabil = cenario.IdContaContrapartida, Natureza = "CREDITO", Valor = 40M, ValorCredito = 40M } }
            };
            // The two strings are passed to the service along with the movement.
            int id = servico.SalvaMovimentoDeEstoque(Sid, movimento, "MOVIMENTOS DE ESTOQUE", "INCLUSÃO").Id;
            Assert.True(id > 0);

            var consultado = servico.ConsultaMovimentoDeEstoque(Sid, id);
            Assert.Equal(4M, consultado.Quantidade);
            Assert.Equal(idItem, consultado.IdItem);
            // IdUsuario 1 must come back with the user name "ADMIN".
            Assert.Equal("ADMIN", consultado.NomeDoUsuario);
            Assert.Contains(servico.ListaMovimentosDeEstoquePorPeriodo(Sid, data, data), m => m.Id == id && m.IdItem == idItem);
            Assert.DoesNotContain(servico.ListaMovimentosDeEstoquePorPeriodo(Sid, data.AddDays(1), data.AddDays(1)), m => m.Id == id);
            // The item is fresh, so the manual entry is its whole balance.
            Assert.Equal(4M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null).Quantidade);
        }

        /// <summary>
        /// Opening balance of 30 units worth 90 gives a unit cost of 3. Moving 12 leaves 18 at the
        /// origin and puts 12 worth 12 × 3 = 36 at the destination. Deleting the transfer restores
        /// 30 and 0.
        /// </summary>
        [Fact]
        public void TransferenciaDeEstoqueMoveOSaldoEntreLocais()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idItem = cenario.NovoItem("CALCARIO", TipoDeEstoque.Insumo);
            int idDestino = cenario.NovoLocal("GALPAO");
            Implanta(idItem, DateTime.Today.AddDays(-5), 30M, 90M);

            var transferencia = new TransferenciaDeEstoqueBO { DataReferencia = DateTime.Today, IdLocalDeOrigem = cenario.IdLocal, IdLocalDeDestino = idDestino, IdItemDeEstoque = idItem, Quantidade = 12M };
            servico.SalvaTransferenciaDeEstoque(Sid, transferencia);
            Assert.Equal(18M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null).Quantidade);
            var destino = servico.ConsultaSaldoAtual(Sid, idDestino, idItem, null);
            Assert.Equal(12M, destino.Quantidade);
            Assert.Equal(36M, destino.Valor);

            // The same location as origin and destination must fault. Contains is used, so extra
            // text around the message still passes.
            var mesmoLocal = new TransferenciaDeEstoqueBO { DataReferencia = DateTime.Today, IdLocalDeOrigem = cenario.IdLocal, IdLocalDeDestino = cenario.IdLocal, IdItemDeEstoque = idItem, Quantidade = 1M };
            var erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaTransferenciaDeEstoque(Sid, mesmoLocal));
            Assert.Contains("Local de destino igual ao de origem!", erro.Message);

            // The service returns no transfer id, so it is read from the stock movements. Those
            // with Origem "Transferência" carry the transfer's id in IdOrigem. The item is new to
            // this test and the failed transfer wrote nothing, so any matching row points to the
            // one saved transfer.
            var idTransferencia = HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<MovimentoDeEstoque>().Where(m => m.Origem == "Transferência" && m.IdItem == idItem).Select(m => m.IdOrigem).First());
            var consultada = servico.ConsultaTransferenciaDeEstoque(Sid, idTransferencia);
            Assert.Equal(12M, consultada.Quantidade);
            Assert.Equal(idDestino, consultada.IdLocalDeDestino);
            servico.ExcluiTransferenciaDeEstoque(Sid, idTransferencia);
            Assert.Equal(30M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null).Quantidade);
            Assert.Equal(0M, servico.ConsultaSaldoAtual(Sid, idDestino, idItem, null).Quantidade);
        }

        /// <summary>
        /// Opening balance of 10 units worth 20 gives a unit cost of 2. A SAIDA of 2 at cost 2
        /// values the adjustment at 4. Its accounting entry is balanced: debit 4 to the counterpart
        /// account, credit 4 to the stock account. Stock drops to 8, and deleting the adjustment
        /// brings it back to 10.
        /// </summary>
        [Fact]
        public void AjusteDeEstoqueComLancamentoSalvoConsultadoEExcluido()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idItem = cenario.NovoItem("GESSO", TipoDeEstoque.Insumo);
            Implanta(idItem, DateTime.Today.AddDays(-5), 10M, 20M);
            var lancamento = new LancamentoContabilBO
            {
                IdEmpresa = cenario.Empresa.Id, IdAnoAgricola = cenario.IdAnoAgricola, DataReferencia = DateTime.Today, Historico = "AJUSTE DE ESTOQUE", NumeroDocumento = "AJ1",
                Valor = 4M, Origem = "MovimentoDeEstoque", Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>()
            };
            lancamento.Partidas.Add(new LancamentoContabilBO.Partida { IdContaContabil = cenario.IdContaContrapartida, ValorDebito = 4M });
            lancamento.Partidas.Add(new LancamentoContabilBO.Partida { IdContaContabil = cenario.IdContaContabil, ValorCredito = 4M });
            var ajuste = new AjusteDeEstoque
            {
                Local = new AjusteDeEstoque.TLocalDeArmazenagem { Id = cenario.IdLocal },
                Item = new AjusteDeEstoque.TItemDeEstoque { Id = idItem, IdUnidade = 1 },
                IdAnoAgricola = cenario.IdAnoAgricola, DataReferencia = DateTime.Today, Natureza = "SAIDA", NumeroDoDocumento = "AJ1",
                Quantidade = 2M, CustoMedio = 2M, Valor = 4M, Historico = "QUEBRA", LancamentoContabil = lancamento
            };
            servico.SalvaAjusteDeEstoque(Sid, ajuste);
            Assert.Equal(8M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null).Quantidade);

            // Unlike a transfer, an adjustment is looked up by the movement's own Id rather than
            // its IdOrigem.
            var idAjuste = HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<MovimentoDeEstoque>().Where(m => m.Origem == "Ajuste" && m.IdItem == idItem).Select(m => m.Id).First());
            var consultado = servico.ConsultaAjusteDeEstoque(Sid, idAjuste);
            Assert.Equal(2M, consultado.Quantidade);
            Assert.Equal("SAIDA", consultado.Natureza);
            Assert.NotNull(consultado.LancamentoContabil);
            Assert.Equal(4M, consultado.LancamentoContabil.Valor);

            servico.ExcluiAjusteDeEstoque(Sid, idAjuste);
            Assert.Equal(10M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null).Quantidade);
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiAjusteDeEstoque(Sid, idAjuste));
            Assert.Equal(string.Format("Ajuste {0} não encontrado!", idAjuste), erro.Message);
        }
        /// <summary>
        /// Opening balance of 10 units worth 50, dated ten days back, so the card from day −20
        /// shows it and ends at 10. Recalculating the card must give the same quantity, with value
        /// 50.
        /// </summary>
        [Fact]
        public void FichaDeEstoqueConsultadaERecalculada()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idItem = cenario.NovoItem("CORREIA", TipoDeEstoque.Peca);
            Implanta(idItem, DateTime.Today.AddDays(-10), 10M, 50M);

            Assert.Contains(servico.ListaFichasDeEstoqueProxy(Sid), f => f.IdItemDeEstoque == idItem && f.IdLocalDeArmazenagem == cenario.IdLocal);
            var ficha = servico.ConsultaFichaDeEstoque(Sid, DateTime.Today.AddDays(-20), DateTime.Today, cenario.IdLocal, idItem, null);
            Assert.Contains(ficha.Detalhes, d => d.Origem == "ImplantacaoDeSaldo" && d.QuantidadeEntrada == 10M);
            Assert.Equal(10M, ficha.Detalhes.Last().QuantidadeSaldo);
            var recalculada = servico.RecalculaFichaDeEstoque(Sid, DateTime.Today.AddDays(-20), DateTime.Today, cenario.IdLocal, idItem, null);
            Assert.Equal(10M, recalculada.Detalhes.Last().QuantidadeSaldo);
            Assert.Equal(50M, recalculada.Detalhes.Last().ValorSaldo);

            // A second lot is added straight in the database. The opening row is the item's only
            // movement so far, so Single finds it and tags it L1. An entry of 5 worth 25 in lot L2
            // is then inserted with the same dates, user and units.
            HostFixture.NoBancoComTransacao(db =>
            {
                var implantado = db.GetTable<MovimentoDeEstoque>().Single(m => m.IdItem == idItem);
                implantado.NumeroDoLote = "L1";
                db.SubmitChanges();
                return HostFixture.Insere(db, new MovimentoDeEstoque
                {
                    IdItem = idItem, IdLocal = cenario.IdLocal, IdUsuario = implantado.IdUsuario, DataReferencia = implantado.DataReferencia, DataEHora = implantado.DataEHora,
                    Natureza = "ENTRADA", Historico = "LOTE 2", NumeroDocumento = "L2", Quantidade = 5M, Valor = 25M, CustoMedio = 5M, Origem = "Teste", IdOrigem = 0,
                    IdUnidadeDeMedida = implantado.IdUnidadeDeMedida, Multiplo = implantado.Multiplo, NumeroDeVolumes = 0M, IdUnidadeDeVolume = implantado.IdUnidadeDeVolume, NumeroDoLote = "L2"
                });
            });
            // With no lot filter, the card from day −5 starts after both entries, so its opening
            // line adds both lots: 10 + 5 = 15.
            var todosOsLotes = servico.ConsultaFichaDeEstoque(Sid, DateTime.Today.AddDays(-5), DateTime.Today, cenario.IdLocal, idItem, null);
            Assert.Equal(15M, todosOsLotes.Detalhes.Single(d => d.IsSaldoInicial).QuantidadeSaldo);
        }

        /// <summary>
        /// Opening stock of 100 units of raw material worth 300. Processing 60 of it leaves 40, and
        /// adds 40 of one product and 20 of the other at the same location. Deleting the processing
        /// restores the raw material to 100 and the product to 0.
        /// </summary>
        [Fact]
        public void BeneficiamentoConsomeMateriaPrimaEGeraProdutos()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idMateriaPrima = cenario.NovoItem("ARROZ EM CASCA", TipoDeEstoque.Produto);
            int idInteiro = cenario.NovoItem("ARROZ INTEIRO", TipoDeEstoque.Produto);
            int idQuirera = cenario.NovoItem("QUIRERA", TipoDeEstoque.Produto);
            Implanta(idMateriaPrima, DateTime.Today.AddDays(-5), 100M, 300M);
            var beneficiamento = new BeneficiamentoBO
            {
                Data = DateTime.Today, IdMateriaPrima = idMateriaPrima, IdLocalDeArmazenagemDaMateriaPrima = cenario.IdLocal, IdUnidadeDeMedidaDaMateriaPrima = 1, QuantidadeDeMateriaPrima = 60M,
                Produtos = new List<BeneficiamentoBO.Produto>
                {
                    new BeneficiamentoBO.Produto { IdItemDeEstoque = idInteiro, IdLocalDeArmazenagem = cenario.IdLocal, Quantidade = 40M, QuantidadeEmUnidadesBasicas = 40M, Rendimento = 75M },
                    new BeneficiamentoBO.Produto { IdItemDeEstoque = idQuirera, IdLocalDeArmazenagem = cenario.IdLocal, Quantidade = 20M, QuantidadeEmUnidadesBasicas = 20M, Rendimento = 25M }
                }
            };
            int id = servico.SalvaBeneficiamento(Sid, beneficiamento).Id;
            Assert.True(id > 0);
            Assert.Equal(40M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idMateriaPrima, null).Quantidade);
            Assert.Equal(40M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idInteiro, null).Quantidade);
            Assert.Equal(20M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idQuirera, null).Quantidade);

            var consultado = servico.ConsultaBeneficiamento(Sid, id);
            Assert.Equal(60M, consultado.QuantidadeDeMateriaPrima);
            Assert.Equal(2, consultado.Produtos.Count);
            Assert.Contains(servico.ListaBeneficiamentos(Sid, DateTime.Today, DateTime.Today), b => b.Id == id);

            // Processing with an empty product list must fault before anything is stored.
            var semProdutos = new BeneficiamentoBO { Data = DateTime.Today, IdMateriaPrima = idMateriaPrima, IdLocalDeArmazenagemDaMateriaPrima = cenario.IdLocal, QuantidadeDeMateriaPrima = 1M, Produtos = new List<BeneficiamentoBO.Produto>() };
            var erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaBeneficiamento(Sid, semProdutos));
            Assert.Contains("Nenhum produto informado!", erro.Message);

            servico.ExcluiBeneficiamento(Sid, id);
            Assert.Equal(100M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idMateriaPrima, null).Quantidade);
            Assert.Equal(0M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idInteiro, null).Quantidade);
            Assert.DoesNotContain(servico.ListaBeneficiamentos(Sid, DateTime.Today, DateTime.Today), b => b.Id == id);
        }

        /// <summary>
        /// Opening stock of 50 units. A 10% technical loss of 5 units, dated yesterday, leaves 45
        /// and is charged to the expense account and the scenario's cost centre. Deleting it by id
        /// brings the stock back to 50.
        /// </summary>
        [Fact]
        public void QuebrasTecnicasLancadasListadasEExcluidas()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idItem = cenario.NovoItem("SOJA ARMAZENADA", TipoDeEstoque.Produto);
            Implanta(idItem, DateTime.Today.AddDays(-5), 50M, 100M);
            var data = DateTime.Today.AddDays(-1);
            var lancamento = new LancamentoDeQuebrasTecnicasDTO
            {
                Data = data, IdItemDeEstoque = idItem, Percentagem = 10M, IdContaContabil = cenario.IdContaDeCustos, IdCentroDeCusto = cenario.IdCentroDeCusto, IdAnoAgricola = cenario.IdAnoAgricola,
                Itens = new List<LancamentoDeQuebrasTecnicasDTO.Item> { new LancamentoDeQuebrasTecnicasDTO.Item { IdLocalDeArmazenagem = cenario.IdLocal, QuantidadeEmEstoque = 50M, PercentagemQuebra = 10M, QuantidadeQuebra = 5M } }
            };
            servico.SalvaLancamentoDeQuebrasTecnicas(Sid, lancamento);
            Assert.Equal(45M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null).Quantidade);

            // Single with a predicate fails if this item has more than one loss in that day's
            // listing.
            var quebra = Assert.Single(servico.ListaQuebrasTecnicas(Sid, data, data), q => q.IdItemDeEstoque == idItem);
            Assert.Equal(5M, quebra.Quantidade);
            servico.ExcluiQuebrasTecnicas(Sid, new List<int> { quebra.Id });
            Assert.DoesNotContain(servico.ListaQuebrasTecnicas(Sid, data, data), q => q.IdItemDeEstoque == idItem);
            Assert.Equal(50M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, null).Quantidade);
        }
        /// <summary>
        /// Two entries of 3 units each, one per lot, on a lot-controlled item. Both listings are
        /// sorted before comparing, since no order is assumed. The balance filtered to lot L-02 is
        /// 3, not the 6 across both lots.
        /// </summary>
        [Fact]
        public void LotesDeUmItemControladoPorLote()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idItem = cenario.NovoItem("SEMENTE CERTIFICADA", TipoDeEstoque.Produto, porLote: true);
            foreach (var lote in new[] { "L-01", "L-02" })
            {
                var movimento = new MovimentoDeEstoque
                {
                    State = Domain.type.State.NEW, IdItem = idItem, IdLocal = cenario.IdLocal, IdUsuario = 1, DataReferencia = DateTime.Today.AddDays(-1), DataEHora = DateTime.Now,
                    Natureza = "ENTRADA", Historico = "ENTRADA DE LOTE", NumeroDocumento = lote, NumeroDoLote = lote, Quantidade = 3M, Valor = 30M, CustoMedio = 10M, Origem = "Movimento",
                    IdUnidadeDeMedida = 1, Multiplo = 1M, NumeroDeVolumes = 3M, IdUnidadeDeVolume = 1, IdAnoAgricola = cenario.IdAnoAgricola,
                    Partidas = new List<PartidaContabil> { new PartidaContabil { IdContaContabil = cenario.IdContaContrapartida, Natureza = "CREDITO", Valor = 30M, ValorCredito = 30M } }
                };
                servico.SalvaMovimentoDeEstoque(Sid, movimento, "MOVIMENTOS DE ESTOQUE", "INCLUSÃO");
            }
            Assert.Equal(new[] { "L-01", "L-02" }, servico.ListaLotesDoLocalEItem(Sid, cenario.IdLocal, idItem).OrderBy(l => l));
            Assert.Equal(new[] { "L-01", "L-02" }, servico.ListaLotesDoItem(Sid, idItem).OrderBy(l => l));
            Assert.Equal(3M, servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idItem, "L-02").Quantidade);
            // A fresh location holds no movements of the item, so it lists no lots.
            Assert.Empty(servico.ListaLotesDoLocalEItem(Sid, cenario.NovoLocal("VAZIO"), idItem));
        }
        /// <summary>
        /// Opening stock of 1000 units worth 4000 gives a unit cost of 4. An advance of 100 units
        /// priced at 5 (value 500) records the stock cost of 4, not the price. It leaves 900 units
        /// worth 900 × 4 = 3600.
        /// </summary>
        [Fact]
        public void AdiantamentoEmCombustivelBaixaOEstoque()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idDiesel = cenario.NovoItem("DIESEL", TipoDeEstoque.Combustivel);
            Implanta(idDiesel, DateTime.Today.AddDays(-5), 1000M, 4000M);
            int idAdiantamentos = HostFixture.NoBanco(() =>
            {
                // The advance settings of the parameter screen, as a user sets them when still empty.
                var parametros = new ParametroDeSistemaRepository();
                WorkingUnit.StartTransaction();
                // A value of 0 is taken as unset. Only then are a business unit created and set as
                // the default, so a value already present is left alone.
                if (parametros.ValorDeParametroAsInt("ID_UNIDADE_DE_NEGOCIO_DEFAULT") == 0)
                {
                    var unidade = new UnidadeDeNegocioBO { Nome = Unico("MATRIZ") };
                    new UnidadeDeNegocioRepository().SalvaUnidade(unidade);
                    parametros.AtualizaParametro("ID_UNIDADE_DE_NEGOCIO_DEFAULT", unidade.Id, true);
                }
                // The revenue parameter is filled only when no account is configured. It stores
                // the short code of the scenario's revenue account, not its id.
                if (new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_RECEITA_ADIANTAMENTOS") == null)
                    parametros.AtualizaParametro("CONTA_CONTABIL_RECEITA_ADIANTAMENTOS", new ContaContabilRepository().ConsultaConta(cenario.IdContaDeReceita).CodigoReduzido, true);
                WorkingUnit.CommitTransaction();
                return 0;
            });
            // The advance account belongs to the scenario's supplier and company. It is created
            // through the FinanceiroService2 client, whose id the advance below refers to.
            var conta = host.Cliente<IFinanceiroService2>("FinanceiroService2").SalvaContaDeAdiantamento(Sid, new ContaDeAdiantamento { IdTitular = cenario.Fornecedor.Id, Nome = Unico("ADIANTAMENTOS"), IdEmpresa = cenario.Empresa.Id, IdContaContabil = cenario.IdContaContrapartida, Ativa = true });

            var adiantamento = new Adiantamento
            {
                State = Domain.type.State.NEW, IdContaDeAdiantamento = conta.Id, Natureza = "DEBITO", Data = DateTime.Today, DataEHora = DateTime.Now, Historico = Unico("DIESEL"), NumeroDocumento = "AD1",
                Tipo = "Combustível", IdLocalArmazenagem = cenario.IdLocal, IdItemDeEstoque = idDiesel, Quantidade = 100M, PrecoUnitario = 5M, Valor = 500M, IdUsuario = 1, IdAnoAgricola = cenario.IdAnoAgricola, IdEmpresa = cenario.Empresa.Id
            };
            var salvo = servico.SalvaAdiantamento(Sid, adiantamento);
            Assert.True(salvo.Id > 0);
            Assert.Equal(4M, salvo.CustoMedio);
            var saldo = servico.ConsultaSaldoAtual(Sid, cenario.IdLocal, idDiesel, null);
            Assert.Equal(900M, saldo.Quantidade);
            Assert.Equal(3600M, saldo.Valor);
        }
    }
}
