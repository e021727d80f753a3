/*
 * Exercises the DORNEVO jobs of IIxverencaoService end to end. Rows are inserted straight into
 * DORNEVO's database with MySqlConnection, a read is triggered through the WCF client, and the
 * outcome is checked both in the program's own tables through WorkingUnit and through the
 * service's listing calls. A single static Cenario, built by the first test instance, registers
 * this run's clients, supplier, stock items and payment band, saves the origin settings and does
 * one read to drain older rows. Tests that insert rows take fresh OS numbers from NovaOS and CNPJs
 * from Cnpj, so their rows never meet those of other tests or runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.bo;
using Domain.constants;
using Domain.entity;
using Domain.ixverencao;
using MySql.Data.MySqlClient;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>
    /// The DORNEVO integration jobs of IIxverencaoService through a WCF client, against DORNEVO's database
    /// played by the local MariaDB (stubs/DORNEVO: `bash stubs/DORNEVO/create.sh`). The rows DORNEVO would
    /// hold are put into MariaDB here; the program's own data (clients, suppliers, stock items, payment term
    /// band) is made with its own repositories. Every run uses its own CNPJs and OS numbers.
    /// </summary>
    [Collection("Host")]
    public class DornevoTests
    {
        /// <summary>
        /// These five values are what the saved origin tells the service to connect to; they must
        /// match ConexaoDornevo, which the tests use for their own inserts, or the service would
        /// read a database the tests never write to.
        /// </summary>
        private const string Servidor = "127.0.0.1";
        private const int Porta = 3306;
        private const string Banco = "dornevo";
        private const string Usuario = "dornevo";
        private const string Senha = "dornevo";
        private const string ConexaoDornevo = "server=127.0.0.1;port=3306;database=dornevo;uid=dornevo;pwd=dornevo";

        /// <summary>
        /// Static, so it is built once by whichever test instance is constructed first and shared
        /// by all later ones; xUnit does not run tests of one collection in parallel, so the null
        /// check in the constructor is not raced.
        /// </summary>
        private static Cenario cenario;

        private readonly HostFixture host;
        private readonly IIxverencaoService servico;

        /// <summary>
        /// xUnit builds a new instance for every test, so the client is fetched per test while the
        /// scenario is only made the first time.
        /// </summary>
        public DornevoTests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IIxverencaoService>("IxverencaoService");
            if (cenario == null)
                cenario = new Cenario(host, servico);
        }

        /// <summary>What every test shares: the clients, supplier and items of this run, and the origin saved through the service.</summary>
        private class Cenario
        {
            /// <summary>
            /// Seeded from a Guid hash rather than the clock, so two processes started at the same
            /// moment still draw different run numbers.
            /// </summary>
            private static readonly Random Sorteio = new Random(Guid.NewGuid().GetHashCode());
            /// <summary>
            /// Run number that makes names and CNPJs unique to this run; it is below 2,000,000,000,
            /// so it always fits the ten digits Cnpj gives it.
            /// </summary>
            private readonly int execucao = Sorteio.Next(0, 2000000000);
            private int proximaOS;

            public ClienteFornecedorBO Cliente;
            public ClienteFornecedorBO Orgao;
            public ClienteFornecedorBO Fornecedor;
            public int IdItemPecas;
            public int IdItemServicos;

            /// <summary>
            /// Order matters: the pool wait comes first because the final read opens MySQL
            /// connections, the local data must be committed before the settings that point at its
            /// client and items are saved, and those settings must exist before the draining read.
            /// </summary>
            public Cenario(HostFixture host, IIxverencaoService servico)
            {
                EsperaPeloPoolDeThreads();
                // Random start in 100,000,000..999,999,999, so OS numbers of this run are unlikely
                // to repeat one left in DORNEVO by an earlier run.
                proximaOS = Sorteio.Next(100000000, 1000000000);
                int idGrupo = CenarioDeEstoques.Do(host).IdGrupo;
                // Everything below is one transaction; the lambda returns 0 only because NoBanco
                // expects a result.
                HostFixture.NoBanco(() =>
                {
                    WorkingUnit.StartTransaction();
                    // the purchase orders read from DORNEVO belong to company 1 (OrdemDeCompraFactory), the installation's first
                    if (!WorkingUnit.GetDb().GetTable<Empresa>().Any(e => e.Id == 1))
                        new EmpresaRepository().SalvaEmpresa(new EmpresaBO { Nome = "EMPRESA " + execucao, RazaoSocial = "EMPRESA " + execucao, CnpjCpf = Cnpj(4), Ativa = true, Natureza = "Jurídica", Enderecos = new Domain.type.ExtendedBindingList<EmpresaBO.Endereco>() });
                    // Each role gets its own CNPJ suffix (1 client, 2 agency, 3 supplier, 4
                    // company); tests use 10 to 13 for CNPJs that are unknown or registered later.
                    Cliente = NovoClienteFornecedor("CLIENTE DORNEVO", Cnpj(1), true, false);
                    Orgao = NovoClienteFornecedor("ORGAO DO EMPENHO", Cnpj(2), true, false);
                    Fornecedor = NovoClienteFornecedor("OFICINA", Cnpj(3), false, true);
                    IdItemPecas = NovoItem("PECAS DORNEVO " + execucao, idGrupo);
                    IdItemServicos = NovoItem("SERVICOS DORNEVO " + execucao, idGrupo);
                    // One band with a limit of 999999999 and a single installment of 100% at 30
                    // days, so any amount read falls into it.
                    new FaixaDePrazoDePagamentoRepository().SalvaFaixa(new FaixaDePrazoDePagamentoBO
                    {
                        ValorLimite = 999999999M,
                        Prazos = new List<FaixaDePrazoDePagamentoBO.Prazo> { new FaixaDePrazoDePagamentoBO.Prazo { NumeroDaParcela = 1, Percentagem = 100M, DiasDePrazo = 30 } }
                    });
                    WorkingUnit.CommitTransaction();
                    return 0;
                });

                // Built from the origins already saved, so a re-run updates the stored origin
                // instead of adding a second one, which OrigemGravada's Single would reject.
                servico.SalvaParametrosDeIxverencaoDORNEVO(host.SessionId, Parametros(servico.ListaOrigensDeIxverencoes(host.SessionId)));
                // Rows an earlier run left in DORNEVO's tables are read once here, so the tests see only their own.
                servico.RealizaLeituraDORNEVOImediata(host.SessionId);
            }

            /// <summary>
            /// Builds a 14-digit CNPJ as run number padded to ten digits, role padded to two, then
            /// "01"; for run 42 and role 3 it gives 00000000420301. The check digits are not
            /// computed, so most of these fail validation.
            /// </summary>
            public string Cnpj(int papel)
            {
                return string.Format("{0:D10}{1:D2}01", execucao, papel);
            }

            /// <summary>
            /// Post-increment: the first call returns the random start and each later call one
            /// more, so OS numbers never repeat within a run.
            /// </summary>
            public int NovaOS()
            {
                return proximaOS++;
            }

            /// <summary>The settings the screen would send: this run's items and one origin pointing at the local MariaDB.</summary>
            public ParametrosDeIxverencaoJMKBO Parametros(List<ParametrosDeIxverencaoJMKBO.Origem> salvas)
            {
                // the origin saved by an earlier run is taken over, so its watermarks stay
                var origem = salvas.FirstOrDefault() ?? new ParametrosDeIxverencaoJMKBO.Origem();
                origem.IdCliente = Cliente.Id;
                origem.NomeDoServidor = Servidor;
                origem.Porta = Porta;
                origem.NomeDoBancoDeDados = Banco;
                origem.NomeDoUsuario = Usuario;
                origem.Senha = Senha;
                // Invoice due date settings and the three account ids;
                // SetupIsSavedThroughTheServiceAndReadBack expects the accounting rule to carry
                // IdContaDebito 1 from here.
                origem.DiasVencimentoFaturas = 30;
                origem.MetodoDeCalculoVencimentoFaturas = "Dias corridos";
                origem.IdContaDebito = 1;
                origem.IdContaCreditoFornecedores = 2;
                origem.IdContaCreditoRebates = 3;
                // The Ativo flags are false, so the tests trigger every read and return through
                // their own calls; the intervals are still filled in.
                return new ParametrosDeIxverencaoJMKBO
                {
                    IdItemDeEstoquePecas = IdItemPecas,
                    IdItemDeEstoqueServicos = IdItemServicos,
                    LeituraAtiva = false,
                    IntervaloEntreLeituras = 60,
                    NotificacaoAtiva = false,
                    RetornoFornecedoresAtivo = false,
                    IntervaloEntreRetornosFornecedores = 60,
                    RetornoClientesAtivo = false,
                    IntervaloEntreRetornosClientes = 60,
                    Origens = new List<ParametrosDeIxverencaoJMKBO.Origem> { origem }
                };
            }
        }

        /// <summary>
        /// Under Mono the thread pool answers late (tens of seconds a work item) for about a minute after the
        /// service hosts open. MySql.Data connects through it (Dns.GetHostAddressesAsync, ConnectAsync) within
        /// its 15 s connect timeout, so the first reads would time out.
        /// </summary>
        private static void EsperaPeloPoolDeThreads()
        {
            // Probes the pool by queueing one work item and timing how long it takes to run; a
            // round trip under 500 ms counts as recovered. After three minutes it gives up and
            // returns anyway, though WaitOne has no timeout, so a single probe can still block
            // past the limit.
            var limite = DateTime.Now.AddMinutes(3);
            while (DateTime.Now < limite)
            {
                var relogio = System.Diagnostics.Stopwatch.StartNew();
                // The event is disposed only after WaitOne returns, so the work item's Set never
                // touches a disposed handle.
                using (var pronto = new System.Threading.ManualResetEvent(false))
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(_ => pronto.Set());
                    pronto.WaitOne();
                }
                if (relogio.ElapsedMilliseconds < 500)
                    return;
            }
        }

        /// <summary>
        /// Plain client or supplier with rebates set to not applying and both percentages at zero.
        /// </summary>
        private static ClienteFornecedorBO NovoClienteFornecedor(string nome, string cnpj, bool cliente, bool fornecedor)
        {
            return NovoClienteFornecedor(nome, cnpj, cliente, fornecedor, FormasDeLancamentoDeRebates.NaoSeAplica, 0M, 0M);
        }

        /// <summary>
        /// The name gets the CNPJ appended so it is unique per run; municipality 1 and empty
        /// category and account lists are what the repository is given. The repository fills
        /// clifor.Id, which callers read afterwards.
        /// </summary>
        private static ClienteFornecedorBO NovoClienteFornecedor(string nome, string cnpj, bool cliente, bool fornecedor, string formaDosRebates, decimal rebateMateriais, decimal rebateServicos)
        {
            var clifor = new ClienteFornecedorBO
            {
                Nome = nome + " " + cnpj,
                Juridica = true,
                Cnpj = cnpj,
                Ativo = true,
                IsCliente = cliente,
                IsFornecedor = fornecedor,
                IdMunicipio = 1,
                FormaDeLancamentoDosRebates = formaDosRebates,
                PercentagemDeRebateMateriais = rebateMateriais,
                PercentagemDeRebateServicos = rebateServicos,
                IdsCategorias = new List<int>(),
                ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente>()
            };
            new ClienteFornecedorRepository().SalvaClienteFornecedor(clifor);
            return clifor;
        }

        private static int NovoItem(string nome, int idGrupo)
        {
            // Unit 1 and type 1 are fixed; the group comes from the shared stock scenario.
            var item = new ItemDeEstoqueBO { Nome = nome, Ativo = true, IdGrupo = idGrupo, IdUnidade = 1, IdTipo = 1 };
            new ItemDeEstoqueRepository().SalvaItem(item);
            return item.Id;
        }

        /// <summary>Runs an insert in DORNEVO's database; returns the key it generated.</summary>
        private static long Dornevo(string sql, params object[] valores)
        {
            using (var conexao = new MySqlConnection(ConexaoDornevo))
            {
                conexao.Open();
                var comando = new MySqlCommand(sql + "; select last_insert_id()", conexao);
                for (int i = 0; i < valores.Length; i++)
                    comando.Parameters.AddWithValue("@p" + i, valores[i]);
                return Convert.ToInt64(comando.ExecuteScalar());
            }
        }

        /// <summary>An order of service as DORNEVO lists it; returns its Sequencia.</summary>
        private int OrdemNoDornevo(int numeroDaOS, string cnpjDoOrgao, string situacao, decimal pecas, decimal servicos)
        {
            return (int)Dornevo("insert into ixverencao_os (CnpjDoCliente, CnpjDaUnidade, CnpjDoCentroDeCustos, CnpjDoDepartamento, CnpjDoOrgaoDoEmpenho, CnpjDoOrgaoUsuario, DataDeFaturamento, NumeroDaDotacao, NumeroDaNotaDeEmpenho, NumeroDaOS, ValorDasPecas, ValorDosServicos, ValorTotal, SituacaoDaOS, NomeOrgao, NomeDepartamento, NomeUnidade, NomeCentroDeCusto, PlacaOuIdentificacao) "
                + "values (@p0, @p1, @p1, @p1, @p1, @p1, @p2, 'DOT-1', 'NE-1', @p3, @p4, @p5, @p6, @p7, 'ORGAO', 'DEPARTAMENTO', 'UNIDADE', 'CENTRO', 'ABC1D23')",
                cenario.Cliente.Cnpj, cnpjDoOrgao, DateTime.Today, numeroDaOS, pecas, servicos, pecas + servicos, situacao);
        }

        /// <summary>
        /// The quote number is always 1; pecas and servicos may be 0 with only a total, which
        /// exercises the proportional split the read applies.
        /// </summary>
        private int OrcamentoNoDornevo(int numeroDaOS, string cnpjDoFornecedor, decimal pecas, decimal servicos, decimal total)
        {
            return (int)Dornevo("insert into ixverencao_orcamentos (CnpjDoFornecedor, NumeroDaOS, NumeroDoOrcamento, ValorPecas, ValorMaodeObra, ValorTotal) values (@p0, @p1, 1, @p2, @p3, @p4)",
                cnpjDoFornecedor, numeroDaOS, pecas, servicos, total);
        }

        /// <summary>
        /// Sequencia, month, vehicle counts and allotment are literals; the returned key is what
        /// the saved fee carries as SequenciaRegistro.
        /// </summary>
        private int TaxaNoDornevo(string cnpjDoOrgao, decimal valor)
        {
            return (int)Dornevo("insert into ixverencao_taxa_de_administracao (Sequencia, CnpjDoCliente, NomeDoCentroDeCustos, CnpjDoOrgaoDoEmpenho, DataDeFaturamento, MesDeReferencia, NumeroDeVeiculosAtivos, NumeroDeVeiculosEmManutencao, NumeroDaNotaDeEmpenho, NumeroDaDotacao, ValorTotal) "
                + "values (1, @p0, 'CENTRO', @p1, @p2, '12/2026', 7, 2, null, 'DOT-1', @p3)",
                cenario.Cliente.Cnpj, cnpjDoOrgao, DateTime.Today, valor);
        }

        /// <summary>
        /// Billables are matched by origin label and origin id; for orders and rebates that id is
        /// the OS number, for fees the id of the fee row saved by the read.
        /// </summary>
        private static List<FaturavelEntity> Faturaveis(string origem, int idOrigem)
        {
            return HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<FaturavelEntity>().Where(f => f.Origem == origem && f.IdOrigem == idOrigem).ToList());
        }

        /// <summary>
        /// Single: throws if the run's client has no origin or more than one.
        /// </summary>
        private OrigemDeIxverencaoEntity OrigemGravada()
        {
            return HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<OrigemDeIxverencaoEntity>().Single(o => o.IdCliente == cenario.Cliente.Id));
        }

        [Fact]
        public void SetupIsSavedThroughTheServiceAndReadBack()
        {
            // Reads back what the scenario saved, proving the settings round-trip through the
            // service.
            var parametros = servico.ConsultaParametrosDeIxverencaoDORNEVO(host.SessionId);

            Assert.Equal(cenario.IdItemPecas, parametros.IdItemDeEstoquePecas);
            Assert.Equal(cenario.IdItemServicos, parametros.IdItemDeEstoqueServicos);
            var origem = Assert.Single(parametros.Origens);
            Assert.Equal(cenario.Cliente.Id, origem.IdCliente);
            Assert.Equal(Servidor, origem.NomeDoServidor);
            Assert.Equal(Porta, origem.Porta);
            Assert.Equal(Banco, origem.NomeDoBancoDeDados);
            Assert.Equal(Usuario, origem.NomeDoUsuario);
            // The listing must return the same single origin, so saving did not add a duplicate.
            Assert.Equal(origem.Id, Assert.Single(servico.ListaOrigensDeIxverencoes(host.SessionId)).Id);

            var regra = Assert.Single(servico.ListaRegrasDeContabilizacaoDeCompraDORNEVO(host.SessionId));
            Assert.Equal(cenario.Cliente.Id, regra.IdCliente);
            Assert.Equal(1, regra.IdContaDebito);
        }

        [Fact]
        public void ConnectionTestOpensDornevosDatabaseAndReportsAWrongPassword()
        {
            var origem = Assert.Single(servico.ListaOrigensDeIxverencoes(host.SessionId));
            // Succeeding with the saved password must not throw; the wrong one must reach the
            // client as a WCF fault.
            servico.TestaConexaoComBancoDeDadosDeOrigem(host.SessionId, origem);

            origem.Senha = "errada";
            Assert.ThrowsAny<FaultException>(() => servico.TestaConexaoComBancoDeDadosDeOrigem(host.SessionId, origem));
        }

        [Fact]
        public void ReadNowBringsInOrdersQuotesAndFees()
        {
            var os = cenario.NovaOS();
            OrdemNoDornevo(os, cenario.Orgao.Cnpj, "Faturada", 600M, 400M);
            OrcamentoNoDornevo(os, cenario.Fornecedor.Cnpj, 0M, 0M, 250M);
            var taxa = TaxaNoDornevo(cenario.Orgao.Cnpj, 123.45M);
            // Taken before the read so the listing below covers today's reads.
            var antes = DateTime.Now;

            // 0 here means no exception was raised for the three rows; the unknown-party tests
            // expect 1 for one failing row.
            Assert.Equal(0, servico.RealizaLeituraDORNEVOImediata(host.SessionId));

            var leitura = servico.ListaLeiturasDORNEVO(host.SessionId, antes.Date, DateTime.Today).First();
            Assert.Equal(cenario.Cliente.Id, leitura.IdCliente);
            Assert.Equal(1, leitura.NumeroDeOrdensDeServico);
            Assert.Equal(1, leitura.NumeroDeOrcamentos);
            Assert.Equal(1, leitura.NumeroDeTaxasDeManutencao);
            Assert.Equal(0, leitura.NumeroDeExcecoes);

            var ordem = HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<OrdemDeServicoDORNEVOEntity>().Single(o => o.CnpjDoCliente == cenario.Cliente.Cnpj && o.NumeroDaOS == os));
            // The stored order keeps the total inserted, 600 + 400.
            Assert.Equal(1000M, ordem.ValorTotal);
            Assert.Equal(DateTime.Today, ordem.DataDeFaturamento);
            // a quote without parts and services values takes them in the order's proportion (600/400 of 1000)
            var orcamento = HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<OrcamentoDORNEVOEntity>().Single(o => o.IdOrdem == ordem.Id));
            // Worked through: the quote total 250 is split as 600/1000 and 400/1000, giving 150
            // parts and 100 services.
            Assert.Equal(150M, orcamento.ValorDasPecas);
            Assert.Equal(100M, orcamento.ValorDosServicos);

            // The order's billable is charged to the client, with the agency from the order's CNPJ
            // as the payer (IdSacado).
            var faturavel = Assert.Single(Faturaveis("Ordem de serviço", os));
            Assert.Equal(cenario.Cliente.Id, faturavel.IdCliente);
            Assert.Equal(cenario.Orgao.Id, faturavel.IdSacado);
            Assert.Equal(1000M, faturavel.ValorTotal);

            var taxaGravada = HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<TaxaDeAdministracaoDORNEVOEntity>().Single(t => t.CnpjDoCliente == cenario.Cliente.Cnpj && t.SequenciaRegistro == taxa));
            Assert.Equal(2, taxaGravada.NumeroDeVeiculosEmManutencao);
            var faturavelDaTaxa = Assert.Single(Faturaveis("Taxa de administração", taxaGravada.Id));
            Assert.Equal(123.45M, faturavelDaTaxa.ValorTotal);
            Assert.Equal(cenario.Orgao.Id, faturavelDaTaxa.IdSacado);

            // A purchase order for the quote's supplier shows the quote was turned into a
            // purchase.
            Assert.True(HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<OrdemDeCompra>().Any(o => o.IdFornecedor == cenario.Fornecedor.Id)));
        }

        [Fact]
        public void WatermarksAdvanceToTheLastRowReadAndNothingIsReadTwice()
        {
            var os1 = cenario.NovaOS();
            var os2 = cenario.NovaOS();
            OrdemNoDornevo(os1, cenario.Orgao.Cnpj, "Faturada", 10M, 20M);
            // os2 is inserted last, so its Sequencia is the highest; its situation "Aberta" is
            // what keeps it from being billed below.
            var ultimaOrdem = OrdemNoDornevo(os2, cenario.Orgao.Cnpj, "Aberta", 10M, 20M);
            var ultimaTaxa = TaxaNoDornevo(cenario.Orgao.Cnpj, 50M);

            servico.RealizaLeituraDORNEVOImediata(host.SessionId);

            var origem = OrigemGravada();
            // After one read each watermark equals the key of the last row read, not a count of
            // rows.
            Assert.Equal(ultimaOrdem, origem.NumeroDeOrdensDeServico);
            Assert.Equal(ultimaTaxa, origem.NumeroDeTaxasAdm);

            // saving the settings again from the screen (which never sees the watermarks) keeps them
            servico.SalvaParametrosDeIxverencaoDORNEVO(host.SessionId, cenario.Parametros(servico.ListaOrigensDeIxverencoes(host.SessionId)));
            Assert.Equal(ultimaOrdem, OrigemGravada().NumeroDeOrdensDeServico);

            // A second read with no new rows sees nothing: zero exceptions, zero orders and zero
            // fees, and os1 still has exactly one billable.
            Assert.Equal(0, servico.RealizaLeituraDORNEVOImediata(host.SessionId));
            var leitura = servico.ListaLeiturasDORNEVO(host.SessionId, DateTime.Today, DateTime.Today).First();
            Assert.Equal(0, leitura.NumeroDeOrdensDeServico);
            Assert.Equal(0, leitura.NumeroDeTaxasDeManutencao);
            Assert.Single(Faturaveis("Ordem de serviço", os1));
            // Only the "Faturada" order becomes billable; os2 was read but yields none.
            Assert.Empty(Faturaveis("Ordem de serviço", os2));
        }

        [Fact]
        public void AnOrderWithAnUnknownAgencyBecomesAnExceptionAndReprocessingResolvesIt()
        {
            var os = cenario.NovaOS();
            // Role 10 is never registered at first, so the agency lookup fails.
            var cnpjDesconhecido = cenario.Cnpj(10);
            OrdemNoDornevo(os, cnpjDesconhecido, "Faturada", 100M, 0M);

            Assert.Equal(1, servico.RealizaLeituraDORNEVOImediata(host.SessionId));

            var ordem = HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<OrdemDeServicoDORNEVOEntity>().Single(o => o.CnpjDoCliente == cenario.Cliente.Cnpj && o.NumeroDaOS == os));
            // The exception points at the stored order by its id; the assertion also requires
            // exactly one such exception.
            var excecao = Assert.Single(servico.ListaExcecoesDORNEVO(host.SessionId), e => e.Objeto == "Ordem de serviço" && e.IdObjeto == ordem.Id);
            Assert.Equal(cenario.Cliente.Id, excecao.IdCliente);
            Assert.Contains("não encontrado", excecao.Descricao);
            Assert.Empty(Faturaveis("Ordem de serviço", os));

            // still unknown: the exception stays
            servico.ReprocessaExcecoesDORNEVO(host.SessionId, new[] { excecao.Id });
            // Reprocessing while the agency is still missing leaves the exception in place.
            Assert.Contains(servico.ListaExcecoesDORNEVO(host.SessionId), e => e.Id == excecao.Id);

            // The agency is registered directly through the repository, which accepts this CNPJ
            // without checking its digits.
            var orgao = HostFixture.NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                var novo = NovoClienteFornecedor("ORGAO NOVO", cnpjDesconhecido, true, false);
                WorkingUnit.CommitTransaction();
                return novo;
            });

            // Now the lookup succeeds, so the exception is removed and the billable is created
            // with the new agency as payer.
            servico.ReprocessaExcecoesDORNEVO(host.SessionId, new[] { excecao.Id });

            Assert.DoesNotContain(servico.ListaExcecoesDORNEVO(host.SessionId), e => e.Id == excecao.Id);
            var faturavel = Assert.Single(Faturaveis("Ordem de serviço", os));
            Assert.Equal(orgao.Id, faturavel.IdSacado);
        }

        [Fact]
        public void AFeeWithAnUnknownAgencyBecomesAnExceptionAndReprocessingResolvesIt()
        {
            // the agency is registered through the service, which takes a CNPJ with valid check digits
            var cnpjDesconhecido = Enumerable.Range(0, 100).Select(d => cenario.Cnpj(11).Substring(0, 12) + d.ToString("D2")).First(Domain.service.ValidadorDeCnpj.Valida);
            var sequencia = TaxaNoDornevo(cnpjDesconhecido, 80M);

            Assert.Equal(1, servico.RealizaLeituraDORNEVOImediata(host.SessionId));

            var taxa = HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<TaxaDeAdministracaoDORNEVOEntity>().Single(t => t.CnpjDoCliente == cenario.Cliente.Cnpj && t.SequenciaRegistro == sequencia));
            var excecao = Assert.Single(servico.ListaExcecoesDORNEVO(host.SessionId), e => e.Objeto == "Taxa Adm." && e.IdObjeto == taxa.Id);

            // Registered through the service this time, which validates the CNPJ; the returned id
            // must become the fee billable's payer.
            var idOrgao = servico.SalvaClienteFornecedor(host.SessionId, new ClienteFornecedorIxverendo
            {
                Nome = "ORGAO DA TAXA " + cnpjDesconhecido, NomeFantasia = "ORGAO DA TAXA", Juridica = true, Cnpj = cnpjDesconhecido, NomeDoMunicipio = "PORTO VELHO", SiglaDaUnidadeDaFederacao = "RO", Cliente = true, Ativo = true
            });
            servico.ReprocessaExcecoesDORNEVO(host.SessionId, new[] { excecao.Id });

            Assert.DoesNotContain(servico.ListaExcecoesDORNEVO(host.SessionId), e => e.Id == excecao.Id);
            Assert.Equal(idOrgao, Assert.Single(Faturaveis("Taxa de administração", taxa.Id)).IdSacado);
        }

        [Fact]
        public void ASupplierBillingItsRebatesGetsARebateBillableAndThePurchaseIsListed()
        {
            var fornecedor = HostFixture.NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                // Rebates billed to the supplier at 10% on materials and 5% on services.
                var novo = NovoClienteFornecedor("OFICINA COM REBATE", cenario.Cnpj(13), false, true, FormasDeLancamentoDeRebates.Faturamento, 10M, 5M);
                WorkingUnit.CommitTransaction();
                return novo;
            });
            var os = cenario.NovaOS();
            OrdemNoDornevo(os, cenario.Orgao.Cnpj, "Faturada", 200M, 100M);
            OrcamentoNoDornevo(os, fornecedor.Cnpj, 200M, 100M, 300M);

            // The supplier is known, so no exception is expected.
            Assert.Equal(0, servico.RealizaLeituraDORNEVOImediata(host.SessionId));

            var rebate = Assert.Single(Faturaveis("Rebate", os));
            Assert.Equal(fornecedor.Id, rebate.IdSacado);
            // Worked through: 10% of 200 parts is 20 and 5% of 100 services is 5, so the rebate
            // billable is 25, charged to the supplier.
            Assert.Equal(25M, rebate.ValorTotal);

            var compras = host.Cliente<IComprasService>("ComprasService").ListaComprasDORNEVO(host.SessionId, DateTime.Today, DateTime.Today);
            // The purchase listing stores the OS number as text, hence the string comparison.
            var compra = Assert.Single(compras, c => c.NumeroDaOS == os.ToString());
            Assert.Equal(fornecedor.Id, compra.IdFornecedor);
            // "1" is the quote number literal written by OrcamentoNoDornevo.
            Assert.Equal("1", compra.NumeroDoOrcamento);
            Assert.Equal(200M, compra.ValorBrutoDosMateriais);
            Assert.Equal(100M, compra.ValorBrutoDosServicos);
            Assert.Equal(20M, compra.ValorRebateDosMateriais);
            Assert.Equal(5M, compra.ValorRebateDosServicos);
        }

        [Fact]
        public void AQuoteFromAnUnknownSupplierBecomesAnException()
        {
            var os = cenario.NovaOS();
            OrdemNoDornevo(os, cenario.Orgao.Cnpj, "Faturada", 10M, 10M);
            // Role 12 is never registered as a supplier, so the quote cannot be matched.
            OrcamentoNoDornevo(os, cenario.Cnpj(12), 10M, 10M, 20M);

            // Only the quote fails, so the read reports a single exception.
            Assert.Equal(1, servico.RealizaLeituraDORNEVOImediata(host.SessionId));

            var orcamento = HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<OrcamentoDORNEVOEntity>().Single(o => o.CnpjDoCliente == cenario.Cliente.Cnpj && o.NumeroDaOS == os));
            var excecao = Assert.Single(servico.ListaExcecoesDORNEVO(host.SessionId), e => e.Objeto == "Orçamento" && e.IdObjeto == orcamento.Id);
            Assert.Contains("Cnpj do fornecedor", excecao.Descricao);
            // the order itself is billed all the same
            Assert.Single(Faturaveis("Ordem de serviço", os));

            // once the quote is gone, reprocessing skips it and its exception stays
            HostFixture.NoBancoComTransacao(db => { var orcamentos = db.GetTable<OrcamentoDORNEVOEntity>(); orcamentos.DeleteOnSubmit(orcamentos.Single(o => o.Id == orcamento.Id)); db.SubmitChanges(); return 0; });
            // With the object gone, reprocessing does not resolve the exception, which must still
            // be listed.
            servico.ReprocessaExcecoesDORNEVO(host.SessionId, new[] { excecao.Id });
            Assert.Contains(servico.ListaExcecoesDORNEVO(host.SessionId), e => e.Id == excecao.Id);
        }
    }
}
