/*
 * Integration tests for the financial service, run against the shared host fixture. Each test
 * builds the records it needs through service clients taken from the fixture: a company, a
 * supplier, a current account or a bill. It then calls the operation under test and reads the
 * result back through consult or list calls. Names and document numbers get random suffixes, so
 * tests do not collide with rows left by earlier runs. Some system parameters are written only
 * when they are empty, so they persist and are shared by later tests. One test reaches the REST
 * service over raw HTTP instead of a generated client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.type;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>
    /// Joining the xUnit collection named Host means xUnit supplies the HostFixture argument, and
    /// these tests do not run in parallel with other classes in that collection.
    /// </summary>
    [Collection("Host")]
    public class FinanceiroTests
    {
        /// <summary>
        /// The fixture gives the session id sent on every call, the port for raw HTTP, the client
        /// factory and helpers that create current and ledger accounts.
        /// </summary>
        private readonly HostFixture host;
        /// <summary>
        /// Client for the main financial service, used by every test; other service clients are
        /// created on demand through host.Cliente.
        /// </summary>
        private readonly IFinanceiroService servico;

        /// <summary>
        /// xUnit builds a new instance for each test, so this constructor and the client creation
        /// below run once per test.
        /// </summary>
        public FinanceiroTests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IFinanceiroService>("FinanceiroService");
        }

        /// <summary>
        /// One static generator is shared by all instances, so instances created close together do
        /// not repeat the same sequence on runtimes that seed from the clock.
        /// </summary>
        private static readonly Random Sorteio = new Random();

        /// <summary>
        /// Saves a company through the accounting service and returns the same object with the new
        /// id copied in, so callers can use empresa.Id right away.
        /// </summary>
        private EmpresaBO NovaEmpresa()
        {
            // The CNPJ is eight random digits from 10000000 to 99999998, since Next excludes its
            // upper bound, followed by "000100", giving 14 digits such as 12345678000100. The
            // address list is empty but not null.
            var empresa = new EmpresaBO { Nome = Unico("EMPRESA"), RazaoSocial = Unico("RAZAO"), Natureza = "JURIDICA", CnpjCpf = Sorteio.Next(10000000, 99999999) + "000100", Ativa = true, Enderecos = new ExtendedBindingList<EmpresaBO.Endereco>() };
            var id = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService").SalvaEmpresa(host.SessionId, empresa);
            // Only the id is taken from the save result; all other fields keep the values set
            // above.
            empresa.Id = id.Id;
            return empresa;
        }

        /// <summary>
        /// Takes the first municipality in the list; First throws when the list is empty, so any
        /// test that creates a supplier needs at least one municipality in the database.
        /// </summary>
        private int Municipio()
        {
            return host.Cliente<IFinanceiroService3>("FinanceiroService3").ListaMunicipios(host.SessionId).First().Id;
        }

        /// <summary>
        /// Saves a partner flagged as both supplier and customer, with a random CNPJ ending in
        /// "000199" and empty category and bank-account lists, then copies the returned id into the
        /// object.
        /// </summary>
        private ClienteFornecedorBO NovoFornecedor()
        {
            var fornecedor = new ClienteFornecedorBO
            {
                Nome = Unico("FORNECEDOR"), Juridica = true, Cnpj = Sorteio.Next(10000000, 99999999) + "000199", IdMunicipio = Municipio(),
                IsFornecedor = true, IsCliente = true, Ativo = true, IdsCategorias = new List<int>(), ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente>()
            };
            fornecedor.Id = servico.SalvaClienteFornecedor(host.SessionId, fornecedor).Id;
            return fornecedor;
        }

        /// <summary>
        /// Appends the first 8 of the 32 hex digits of a new GUID ("N" format has no hyphens), for
        /// example "BANCO 3f2a9c1e". The result holds only letters, digits and a space.
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// Builds an unsaved bill with a single instalment "1", due and cash-flow dates 10 days
        /// out, and a random 8-character document number. The random number matters because the
        /// service refuses a second bill with the same document and instalment. The ledger entry
        /// has no lines, so the bill is not provisioned in the accounts, and paying it is refused
        /// (see the test that expects that fault).
        /// </summary>
        private ContaAPagar NovaContaAPagar(int idEmpresa, int idFornecedor, decimal valor)
        {
            return new ContaAPagar
            {
                IdAnoAgricola = CenarioDeComprasEVendas.AnoAgricola(DateTime.Today), IdEmpresa = idEmpresa, IdFornecedor = idFornecedor, IdMoeda = 1, Tipo = "Titulo", NumeroDocumento = Guid.NewGuid().ToString("N").Substring(0, 8), NumeroParcela = "1",
                DataEmissao = DateTime.Today, DataVencimento = DateTime.Today.AddDays(10), DataFluxoDeCaixa = DateTime.Today.AddDays(10), Valor = valor, ValorPrincipal = valor,
                Origem = "Contas a pagar", LancamentoContabil = new LancamentoContabilBO { Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>() }
            };
        }

        /// <summary>Instalments are limited by system parameters a user sets once (number of instalments, years of the due dates).</summary>
        private void ParametrosDeParcelamento()
        {
            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            // Each pair is a parameter name and the value written when the stored value is null or
            // empty.
            foreach (var parametro in new[] { new[] { "NUMERO_MAXIMO_DE_PARCELAS", "60" }, new[] { "MENOR_ANO", "2000" }, new[] { "MAIOR_ANO", "2100" } })
            {
                var lido = administracao.ConsultaParametroDeSistemaPorNome(host.SessionId, parametro[0]);
                // Values already stored are left unchanged, so an installation with its own limits
                // keeps them, and these defaults only fill gaps.
                if (string.IsNullOrEmpty(lido.Valor))
                {
                    lido.Valor = parametro[1];
                    administracao.SalvaParametroDeSistema(host.SessionId, lido);
                }
            }
        }


        /// <summary>
        /// Checks the full life cycle of a bank; the 6-hex-digit code and the unique name keep
        /// repeated runs from clashing.
        /// </summary>
        [Fact]
        public void BancosAreSavedConsultedListedCheckedForUniquenessAndDeleted()
        {
            string nome = Unico("BANCO");
            string codigo = Guid.NewGuid().ToString("N").Substring(0, 6);
            var banco = servico.SalvaBanco(host.SessionId, new Banco { Codigo = codigo, Nome = nome });
            Assert.NotEqual(0, banco.Id);
            Assert.Equal(nome, servico.ConsultaBanco(host.SessionId, banco.Id).Nome);
            Assert.Contains(servico.ListaBancos(host.SessionId), b => b.Id == banco.Id && b.Codigo == codigo);

            // The saved bank is passed in with its own id, and it counts as unique, so the check
            // ignores the record that is itself being checked.
            Assert.True(servico.UnicoCodigoDeBanco(host.SessionId, banco));
            Assert.True(servico.UnicoNomeDeBanco(host.SessionId, banco));
            // A new bank (id 0) that reuses only the code, or only the name, is reported as not
            // unique; each field is checked on its own.
            Assert.False(servico.UnicoCodigoDeBanco(host.SessionId, new Banco { Codigo = codigo, Nome = Unico("OUTRO") }));
            Assert.False(servico.UnicoNomeDeBanco(host.SessionId, new Banco { Codigo = "X", Nome = nome }));

            // After deletion the bank must be gone from the list, not just flagged.
            Assert.True(servico.ExcluiBanco(host.SessionId, banco));
            Assert.DoesNotContain(servico.ListaBancos(host.SessionId), b => b.Id == banco.Id);
        }

        [Fact]
        public void ClientesFornecedoresAreSavedListedUpdatedAndDeletedAndARepeatedCnpjIsRefused()
        {
            // The supplier is read back through the list call, so the municipality chosen by
            // Municipio must round-trip.
            var fornecedor = NovoFornecedor();
            var lido = servico.ListaClientesFornecedores(host.SessionId).Single(c => c.Id == fornecedor.Id);
            Assert.Equal(fornecedor.Nome, lido.Nome);
            Assert.Equal(fornecedor.IdMunicipio, lido.IdMunicipio);

            var repetido = new ClienteFornecedorBO { Nome = Unico("OUTRO"), Juridica = true, Cnpj = fornecedor.Cnpj, IdMunicipio = fornecedor.IdMunicipio, Ativo = true, IdsCategorias = new List<int>(), ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente>() };
            // The second partner differs in everything but the CNPJ, so the refusal can only come
            // from the CNPJ. ThrowsAny also accepts typed FaultException<T> subclasses, and the
            // test compares the exact message text.
            Assert.Equal("CNPJ já cadastrado!", Assert.ThrowsAny<FaultException>(() => servico.SalvaClienteFornecedor(host.SessionId, repetido)).Message);

            servico.AtualizaEmailsDeClientesFornecedores(host.SessionId, new List<AtualizacaoDeEmailDTO> { new AtualizacaoDeEmailDTO { Id = fornecedor.Id, Email = "financeiro@fornecedor.com.br" } });
            Assert.Equal("financeiro@fornecedor.com.br", servico.ListaClientesFornecedores(host.SessionId).Single(c => c.Id == fornecedor.Id).Email);
            // A fresh supplier has no sales, so it must not appear among customers with sales to
            // invoice for the argument 0.
            Assert.DoesNotContain(servico.ListaClientesComVendasAFaturar(host.SessionId, 0), c => c.Id == fornecedor.Id);

            servico.ExcluiClienteFornecedor(host.SessionId, fornecedor.Id);
            Assert.DoesNotContain(servico.ListaClientesFornecedores(host.SessionId), c => c.Id == fornecedor.Id);
        }

        /// <summary>
        /// Checks that a partner can still be edited and saved after the two bulk updates that
        /// change it outside the normal save.
        /// </summary>
        [Fact]
        public void ClienteFornecedorIsEditedAfterItsEmailAndItsServiceInvoiceModelAreUpdated()
        {
            var fornecedor = NovoFornecedor();
            servico.AtualizaEmailsDeClientesFornecedores(host.SessionId, new List<AtualizacaoDeEmailDTO> { new AtualizacaoDeEmailDTO { Id = fornecedor.Id, Email = "notas@fornecedor.com.br" } });
            // The record is reloaded before each save, so the save carries the email and model
            // link just written rather than stale values.
            var lido = servico.ListaClientesFornecedores(host.SessionId).Single(c => c.Id == fornecedor.Id);
            lido.Telefone = "1111-1111";
            servico.SalvaClienteFornecedor(host.SessionId, lido);

            // A random id from 1000000 up to int.MaxValue − 1 is used as the model id. The
            // assertion below only checks that the link stores it.
            int idModelo = Sorteio.Next(1000000, int.MaxValue);
            servico.AtualizaVinculosDeClientesComModeloDeNFDeServicos(host.SessionId, idModelo, new[] { fornecedor.Id });
            lido = servico.ListaClientesFornecedores(host.SessionId).Single(c => c.Id == fornecedor.Id);
            Assert.Equal(idModelo, lido.IdModeloNFServicos);
            lido.Telefone = "2222-2222";
            servico.SalvaClienteFornecedor(host.SessionId, lido);
            // The final read proves the second save, made after the model link, went through.
            Assert.Equal("2222-2222", servico.ListaClientesFornecedores(host.SessionId).Single(c => c.Id == fornecedor.Id).Telefone);
        }

        [Fact]
        public void ContasCorrentesAreSavedConsultedListedAndDeleted()
        {
            // A fresh company keeps the account free of billing contracts and deposit settings
            // left by other tests, which the empty-list checks below rely on.
            var empresa = NovaEmpresa();
            var conta = host.NovaContaCorrente(empresa.Id);
            Assert.NotEqual(0, conta.Id);
            Assert.Equal(conta.Nome, servico.ConsultaContaCorrente(host.SessionId, conta.Id).Nome);
            Assert.Contains(servico.ListaContasCorrentes(host.SessionId), c => c.Id == conta.Id);
            // A new account from the fixture is expected among active bank accounts and among the
            // permitted ones for argument 1.
            Assert.Contains(servico.ListaContasCorrentesBancariasAtivas(host.SessionId), c => c.Id == conta.Id);
            Assert.Contains(servico.ListaContasCorrentesPermitidas(host.SessionId, 1), c => c.Id == conta.Id);
            Assert.Empty(servico.ListaContasCorrentesComContratoDeCobranca(host.SessionId, empresa.Id));
            Assert.Empty(servico.ListaContasCorrentesParaDeposito(host.SessionId, empresa.Id));
            // With no billing licence recorded for the account, the lookup returns null rather
            // than throwing.
            Assert.Null(servico.ConsultaLicencaCobranca(host.SessionId, conta.Id));

            // Deletion returns true the first time. Deleting again raises a fault with the exact
            // message below, which proves the row is gone.
            Assert.True(servico.ExcluiContaCorrente(host.SessionId, conta.Id));
            Assert.DoesNotContain(servico.ListaContasCorrentes(host.SessionId), c => c.Id == conta.Id);
            Assert.Equal("Conta corrente não encontrada!", Assert.ThrowsAny<FaultException>(() => servico.ExcluiContaCorrente(host.SessionId, conta.Id)).Message);
        }

        [Fact]
        public void EventosFinanceirosAreSavedConsultedListedAndDeleted()
        {
            // An event needs a name, a nature and the active flag; the returned object carries the
            // new id.
            var evento = servico.SalvaEventoFinanceiro(host.SessionId, new EventoFinanceiro { Nome = Unico("EVENTO"), Natureza = "DEBITO", Ativo = true });
            Assert.NotEqual(0, evento.Id);
            Assert.Equal(evento.Nome, servico.ConsultaEventoFinanceiro(host.SessionId, evento.Id).Nome);
            Assert.Contains(servico.ListaEventosFinanceiros(host.SessionId), e => e.Id == evento.Id);
            // Deletion takes the whole event object, not just its id.
            Assert.True(servico.ExcluiEventoFinanceiro(host.SessionId, evento));
            Assert.DoesNotContain(servico.ListaEventosFinanceiros(host.SessionId), e => e.Id == evento.Id);
        }

        [Fact]
        public void ContasAPagarAreSavedConsultedListedAndDeletedAndARepeatedDocumentIsRefused()
        {
            var empresa = NovaEmpresa();
            var fornecedor = NovoFornecedor();
            // The returned bill carries the new id, and its value must read back as 150.
            var conta = servico.SalvaContaAPagar(host.SessionId, NovaContaAPagar(empresa.Id, fornecedor.Id, 150m));
            Assert.NotEqual(0, conta.Id);
            Assert.Equal(150m, servico.ConsultaContaAPagar(host.SessionId, conta.Id).Valor);
            Assert.Single(servico.ListaContasAPagarIdentificadas(host.SessionId, new[] { conta.Id }));
            Assert.NotNull(servico.ListaResumoDeContasAPagar(host.SessionId, empresa.Id));
            Assert.Contains(servico.ListaContasAPagar(host.SessionId, new FiltroContasAPagarDTO { IdEmpresa = empresa.Id, ConsiderarContasEmAberto = true, ConsiderarTitulos = true }).Itens, i => i.Id == conta.Id);
            // One origin is expected for a single bill created directly, not from a purchase
            // order.
            Assert.Single(servico.ListaOrigensDeContasAPagar(host.SessionId, new[] { conta.Id }));

            // The second bill has a different value but the same document number and instalment
            // "1". The fault shows the pair is the uniqueness key.
            var repetida = NovaContaAPagar(empresa.Id, fornecedor.Id, 1m);
            repetida.NumeroDocumento = conta.NumeroDocumento;
            Assert.Equal("Documento/parcela já consta no sistema!", Assert.ThrowsAny<FaultException>(() => servico.SalvaContaAPagar(host.SessionId, repetida)).Message);

            // Bulk deletion by id list; reading the same id afterwards must return nothing.
            servico.ExcluiContasAPagar(host.SessionId, new[] { conta.Id });
            Assert.Empty(servico.ListaContasAPagarIdentificadas(host.SessionId, new[] { conta.Id }));
        }

        [Fact]
        public void ContasAPagarParceladasERecorrentesAreSavedOnePerInstalment()
        {
            // Instalment saving depends on the limits stored in system parameters, so they are
            // ensured first.
            ParametrosDeParcelamento();
            var empresa = NovaEmpresa();
            var fornecedor = NovoFornecedor();
            // The two instalments add up to 100 + 200 = 300, the value of the base bill passed
            // below.
            var parcelas = new List<ParcelaDTO>
            {
                new ParcelaDTO { NumeroParcela = 1, DataVencimento = DateTime.Today.AddDays(30), ValorPrincipal = 100m, Valor = 100m },
                new ParcelaDTO { NumeroParcela = 2, DataVencimento = DateTime.Today.AddDays(60), ValorPrincipal = 200m, Valor = 200m }
            };
            var parceladas = servico.SalvaContaAPagarParcelada(host.SessionId, NovaContaAPagar(empresa.Id, fornecedor.Id, 300m), parcelas, false);
            // Each instalment becomes its own bill. Values are sorted before comparing, so the
            // test does not depend on the order the service returns.
            Assert.Equal(new[] { 100m, 200m }, parceladas.Select(c => c.Valor).OrderBy(v => v));

            // Asks for three "Mensal" recurrences with argument 1. The test expects three bills,
            // each with a different due date.
            var recorrentes = servico.SalvaContaAPagarRecorrente(host.SessionId, NovaContaAPagar(empresa.Id, fornecedor.Id, 50m), "Mensal", 3, 1);
            Assert.Equal(3, recorrentes.Count);
            Assert.Equal(3, recorrentes.Select(c => c.DataVencimento).Distinct().Count());
            // 2 instalment bills plus 3 recurring bills give 5 ids, and all must be found.
            Assert.Equal(5, servico.ListaContasAPagarIdentificadas(host.SessionId, parceladas.Concat(recorrentes).Select(c => c.Id)).Count);
        }

        [Fact]
        public void ContasAPagarDatesBarcodeAndTagsAreChanged()
        {
            // Company and supplier are created inline because only their ids are needed.
            var conta = servico.SalvaContaAPagar(host.SessionId, NovaContaAPagar(NovaEmpresa().Id, NovoFornecedor().Id, 80m));
            // The due date is changed through the bulk call taking an id list, and the cash-flow
            // date through the single-bill call. Both are read back below.
            servico.AlteraDataDeVencimentoContasAPagar(host.SessionId, new List<int> { conta.Id }, DateTime.Today.AddDays(20));
            servico.AlteraDataDeFluxoDeCaixaContaAPagar(host.SessionId, conta.Id, DateTime.Today.AddDays(21));
            servico.SalvaCodigoDeBarrasDeContaAPagar(host.SessionId, conta.Id, "23790000000000000000000000000000000000000001");
            // The first dictionary sets tag 1 and the second sets tag 2, each keyed by bill id.
            servico.SalvaTagsDeContasAPagar(host.SessionId, new Dictionary<int, string> { { conta.Id, "SAFRA" } }, new Dictionary<int, string> { { conta.Id, "SOJA" } });

            var lida = servico.ConsultaContaAPagar(host.SessionId, conta.Id);
            Assert.Equal(DateTime.Today.AddDays(20), lida.DataVencimento);
            Assert.Equal(DateTime.Today.AddDays(21), lida.DataFluxoDeCaixa);
            Assert.Equal("23790000000000000000000000000000000000000001", lida.CodigoDeBarras);
            Assert.Equal("SAFRA", lida.Tag1);
            Assert.Equal("SOJA", lida.Tag2);

            // Only the second tag changed: the first set comes empty.
            servico.SalvaTagsDeContasAPagar(host.SessionId, new Dictionary<int, string>(), new Dictionary<int, string> { { conta.Id, "MILHO" } });
            // Tag 1 must keep "SAFRA", so a bill missing from the first dictionary keeps its tag
            // 1.
            lida = servico.ConsultaContaAPagar(host.SessionId, conta.Id);
            Assert.Equal("SAFRA", lida.Tag1);
            Assert.Equal("MILHO", lida.Tag2);
        }

        [Fact]
        public void ContasAPagarLookupsOfASupplier()
        {
            var empresa = NovaEmpresa();
            var fornecedor = NovoFornecedor();
            var conta = servico.SalvaContaAPagar(host.SessionId, NovaContaAPagar(empresa.Id, fornecedor.Id, 75m));
            // A new open bill for the supplier must be in this supplier lookup.
            Assert.Contains(servico.ListaContasAPagarAIxverenr(host.SessionId, fornecedor.Id), c => c.Id == conta.Id);
            Assert.NotNull(servico.ListaContasAPagarComSaldoAIxverenr(host.SessionId, empresa.Id, fornecedor.Id));
            // A new supplier has no forecasts, and purchase order id -1 matches no bill, so both
            // lists are empty.
            Assert.Empty(servico.ListaPrevisoesDeFornecedor(host.SessionId, fornecedor.Id));
            Assert.Empty(servico.ListaContasAPagarDeOrdemDeCompra(host.SessionId, -1));
        }

        [Fact]
        public void SaldoInicialIsRecordedAndShownInTheStatementAndTheReconciliation()
        {
            // The account comes from the fixture without a ledger account, which is enough for
            // statements and reconciliation.
            var conta = host.NovaContaCorrente(NovaEmpresa().Id);
            // A new account has no opening-balance movement yet; the save below flips this to
            // true.
            Assert.False(servico.PossuiMovimentacaoFinanceiraDeSaldoInicial(host.SessionId, conta.Id));
            // The movement is dated 5 days back and tagged with origin "Saldo inicial", which the
            // check after the save detects.
            var movimentacao = servico.SalvaNovaMovimentacaoFinanceira(host.SessionId, new MovimentacaoFinanceira
            {
                IdContaCorrente = conta.Id, Data = DateTime.Today.AddDays(-5), DataVencimento = DateTime.Today.AddDays(-5), Valor = 1000m,
                Descricao = "Saldo inicial", Situacao = "R", Origem = "Saldo inicial", Natureza = "ENTRADA"
            });
            Assert.NotEqual(0, movimentacao.Id);
            Assert.True(servico.PossuiMovimentacaoFinanceiraDeSaldoInicial(host.SessionId, conta.Id));
            // A plain opening balance has no appropriations, is not a consolidated payment and
            // pays no bills, so all three lookups come back empty or false.
            Assert.Empty(servico.ListaApropriacoesDeMovimentacao(host.SessionId, movimentacao.Id));
            Assert.False(servico.IsPagamentoConsolidado(host.SessionId, movimentacao.Id));
            Assert.Empty(servico.ListaContasPagasDaMovimentacao(host.SessionId, movimentacao.Id));

            // The 30-day window covers the movement dated 5 days back, so it must appear with its
            // full 1000.
            var extrato = servico.MontaExtratoDeContaCorrente(host.SessionId, new FiltroDoExtratoDeContaCorrente { IdConta = conta.Id, DataInicial = DateTime.Today.AddDays(-30), DataFinal = DateTime.Today });
            Assert.Contains(extrato.Movimentacoes, m => m.Id == movimentacao.Id && m.Valor == 1000m);

            Assert.NotNull(servico.ConsultaConciliacaoDeSaldo(host.SessionId, conta.Id, 1));
            Assert.Empty(servico.ListaConciliacoesDeSaldoDaConta(host.SessionId, conta.Id));
            // The by-date lookup returns an object that is filled in here and then saved as a new
            // reconciliation; the account, user and date are set explicitly before saving.
            var conciliacao = servico.ConsultaConciliacaoDeSaldoPorData(host.SessionId, conta.Id, DateTime.Today);
            conciliacao.IdContaCorrente = conta.Id;
            conciliacao.IdUsuario = 1;
            conciliacao.Data = DateTime.Today;
            conciliacao.SaldoExtrato = 1000m;
            var salva = servico.SalvaConciliacaoDeSaldo(host.SessionId, conciliacao);
            // A saved reconciliation has a non-zero id and is the only one for the new account.
            // Deleting it by that id leaves the list empty again.
            Assert.NotEqual(0, salva.IdConciliacaoDeSaldo);
            Assert.Single(servico.ListaConciliacoesDeSaldoDaConta(host.SessionId, conta.Id));
            servico.ExcluiConciliacaoDeSaldo(host.SessionId, salva.IdConciliacaoDeSaldo);
            Assert.Empty(servico.ListaConciliacoesDeSaldoDaConta(host.SessionId, conta.Id));
        }

        [Fact]
        public void ClassesDeContasAPagarEAReceberAreSavedCheckedForUniqueNamesAndDeleted()
        {
            // The form data must load before any class exists in the test.
            Assert.NotNull(servico.CarregaFormularioDeClassesDeContasAPagar(host.SessionId));
            // The bill class covers days 0 to 30; the name uniqueness check is tried before and
            // after saving.
            var classe = new ClassesDeContasAPagarDTO.ClasseDTO { Nome = Unico("CLASSE"), DiasInicial = 0, DiasFinal = 30 };
            Assert.True(servico.UnicoNomeDeClasseDeContaAPagar(host.SessionId, classe));
            var salva = servico.SalvaClasseDeContaAPagar(host.SessionId, classe);
            Assert.NotEqual(0, salva.IdClasse);
            // A new DTO with no id and the same name counts as a duplicate, while the saved class
            // itself was unique before its save.
            Assert.False(servico.UnicoNomeDeClasseDeContaAPagar(host.SessionId, new ClassesDeContasAPagarDTO.ClasseDTO { Nome = classe.Nome }));
            Assert.True(servico.ExcluiClassesDeContasAPagar(host.SessionId, salva));
            // After deletion the name is free again, so deletion removes the row rather than just
            // hiding it.
            Assert.True(servico.UnicoNomeDeClasseDeContaAPagar(host.SessionId, new ClassesDeContasAPagarDTO.ClasseDTO { Nome = classe.Nome }));

            Assert.NotNull(servico.CarregaFormularioDeClassesDeContasAReceber(host.SessionId));
            // The receivable class gets only a name, so no day range is needed to save it.
            var classeAReceber = new ClassesDeContasAReceberDTO.ClasseDTO { Nome = Unico("CLASSE") };
            var salvaAReceber = servico.SalvaClasseDeContaAReceber(host.SessionId, classeAReceber);
            Assert.NotEqual(0, salvaAReceber.IdClasse);
            Assert.False(servico.UnicoNomeDeClasseDeContaAReceber(host.SessionId, new ClassesDeContasAReceberDTO.ClasseDTO { Nome = classeAReceber.Nome }));
            Assert.True(servico.ExcluiClassesDeContasAReceber(host.SessionId, salvaAReceber));
            Assert.True(servico.UnicoNomeDeClasseDeContaAReceber(host.SessionId, new ClassesDeContasAReceberDTO.ClasseDTO { Nome = classeAReceber.Nome }));
        }

        /// <summary>
        /// Builds a cash payment batch for one bill, paid today in full from the given current
        /// account, with payer and owner both set to the same company.
        /// </summary>
        private PagamentoDeTitulosBO LoteDePagamento(int idEmpresa, int idContaSacada, ContaAPagar titulo)
        {
            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            // The payment history text comes from a system parameter. It is filled with a template
            // of bracketed field names only when empty, so an existing template is kept.
            var historico = administracao.ConsultaParametroDeSistemaPorNome(host.SessionId, "HISTORICO_PAGAMENTOS_DE_TITULOS");
            if (string.IsNullOrEmpty(historico.Valor))
            {
                historico.Valor = "PAGTO [NomeDoFornecedor] [NumeroDocumento][NumeroParcela] [DataVencimento]";
                administracao.SalvaParametroDeSistema(host.SessionId, historico);
            }
            // The classification objects and lists are all set to empty instances rather than left
            // null, and the bill is re-read from the service so TitulosPagos carries its stored
            // state.
            return new PagamentoDeTitulosBO
            {
                DataDePagamento = DateTime.Today, IdContaSacada = idContaSacada, IdEmpresa = idEmpresa, IdEmpresaPagadora = idEmpresa, FormaDePagamento = "DINHEIRO",
                Pagamentos = new System.ComponentModel.BindingList<PagamentoDeTitulosBO.Pagamento>
                {
                    new PagamentoDeTitulosBO.Pagamento { IdAnoAgricola = titulo.IdAnoAgricola, IdContaAPagar = titulo.Id, DataVencimento = titulo.DataVencimento, NumeroDocumento = titulo.NumeroDocumento, ValorPrincipal = titulo.Valor, IdFornecedor = titulo.IdFornecedor, NumeroParcela = "1" }
                },
                TitulosPagos = new List<ContaAPagar> { servico.ConsultaContaAPagar(host.SessionId, titulo.Id) },
                Favorecidos = new List<PagamentoDeTitulosBO.Favorecido>(), Origens = new List<OrigemDeContaAPagarDTO>(),
                ClassificacaoDesconto = new PagamentoDeTitulosBO.ClassificacaoContabil(), ClassificacaoMulta = new PagamentoDeTitulosBO.ClassificacaoContabil(),
                ClassificacaoJuros = new PagamentoDeTitulosBO.ClassificacaoContabil(), ClassificacaoOutrosAcrescimos = new PagamentoDeTitulosBO.ClassificacaoContabil(),
                ClassificacaoVariacaoCambial = new PagamentoDeTitulosBO.ClassificacaoContabil()
            };
        }

        [Fact]
        public void PagamentoDeTituloIsSavedAndCancelled()
        {
            var empresa = NovaEmpresa();
            var fornecedor = NovoFornecedor();
            // The current account is linked to a new ledger account and saved again; payments book
            // entries against that link.
            var contaCorrente = host.NovaContaCorrente(empresa.Id);
            contaCorrente.IdContaContabil = host.NovaContaContabil("DEVEDORA").Id;
            contaCorrente = servico.SalvaContaCorrente(host.SessionId, contaCorrente);
            // the bill is provisioned in the accounts (expense against the supplier), as paying requires
            var titulo = servico.SalvaContaAPagar(host.SessionId, ContaAPagarProvisionada(empresa.Id, fornecedor.Id, 150m));

            // The bill was saved with a ledger entry, so the payment is accepted; compare the
            // refusal test for an unprovisioned bill.
            servico.SalvaPagamentoDeTitulo(host.SessionId, LoteDePagamento(empresa.Id, contaCorrente.Id, titulo));
            var paga = servico.ConsultaContaAPagar(host.SessionId, titulo.Id);
            Assert.Equal(150m, paga.ValorPago);
            var pagamento = Assert.Single(paga.Pagamentos);
            // Value throws if the payment has no movement id; the test expects every payment to
            // create a financial movement.
            int idMovimentacao = pagamento.IdMovimentacaoFinanceira.Value;
            Assert.False(servico.IsPagamentoConsolidado(host.SessionId, idMovimentacao));
            Assert.Contains(servico.ListaContasPagasDaMovimentacao(host.SessionId, idMovimentacao), c => c.Id == titulo.Id);

            // Cancelling returns the affected bills, which must include this one.
            Assert.Contains(servico.CancelaPagamentoDeTitulo(host.SessionId, pagamento), c => c.Id == titulo.Id);
            var cancelada = servico.ConsultaContaAPagar(host.SessionId, titulo.Id);
            // Pagamentos may come back null after cancelling, so the fallback lets Assert.Empty
            // accept either null or an empty list.
            Assert.Empty(cancelada.Pagamentos ?? new List<PagamentoDeTitulo>());
            // the bill is open again: nothing paid
            Assert.Equal(0m, cancelada.ValorPago);
            Assert.Equal(0m, cancelada.ValorPrincipalPago);
            // The movement no longer pays any bill once the payment is cancelled.
            Assert.Empty(servico.ListaContasPagasDaMovimentacao(host.SessionId, idMovimentacao));

            // two suppliers' bills paid in two instalments, not consolidated: each entry is booked to its own payment's supplier
            var titulos = new[] { titulo, servico.SalvaContaAPagar(host.SessionId, ContaAPagarProvisionada(empresa.Id, NovoFornecedor().Id, 150m)) };
            var lote = LoteDePagamento(empresa.Id, contaCorrente.Id, titulos[0]);
            var outro = LoteDePagamento(empresa.Id, contaCorrente.Id, titulos[1]);
            // The second batch's payment and bill are merged into the first, so a single save
            // covers both suppliers.
            lote.Pagamentos.Add(outro.Pagamentos[0]);
            lote.TitulosPagos.Add(outro.TitulosPagos[0]);
            // Splitting the batch total of 150 + 150 = 300 into two instalments of 150 gives each
            // bill one payment per instalment.
            lote.Parcelamento = new ParcelamentoBO { ValorTotal = 300m, NumeroDeParcelas = 2, Parcelas = new List<ParcelamentoBO.Parcela> { new ParcelamentoBO.Parcela { Numero = 1, Vencimento = DateTime.Today, Valor = 150m }, new ParcelamentoBO.Parcela { Numero = 2, Vencimento = DateTime.Today.AddDays(30), Valor = 150m } } };
            servico.SalvaPagamentoDeTitulo(host.SessionId, lote);
            foreach (var t in titulos)
            {
                var pagamentos = servico.ConsultaContaAPagar(host.SessionId, t.Id).Pagamentos;
                // Two instalments mean two payments per bill. Each payment's movement must carry
                // that bill's own supplier, not the other one in the batch.
                Assert.Equal(2, pagamentos.Count);
                Assert.All(pagamentos, p => Assert.Equal(t.IdFornecedor, host.Cliente<IFinanceiroService3>("FinanceiroService3").ConsultaMovimentacaoFinanceira(host.SessionId, p.IdMovimentacaoFinanceira.Value).IdClienteFornecedor));
            }
        }

        /// <summary>A bill provisioned in the accounts (expense against the supplier), as paying or settling it requires.</summary>
        private ContaAPagar ContaAPagarProvisionada(int idEmpresa, int idFornecedor, decimal valor)
        {
            // Starts from the unprovisioned bill and replaces its empty ledger entry.
            var conta = NovaContaAPagar(idEmpresa, idFornecedor, valor);
            // The debit and credit lines carry the same value, so the entry balances. The credit
            // line also carries the supplier id.
            conta.LancamentoContabil = new LancamentoContabilBO
            {
                IdAnoAgricola = conta.IdAnoAgricola, IdEmpresa = idEmpresa, DataReferencia = DateTime.Today, Historico = "COMPRA", Origem = "ContasAPagar", Valor = valor,
                Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>
                {
                    new LancamentoContabilBO.Partida { IdContaContabil = host.NovaContaContabil("DEVEDORA").Id, ValorDebito = valor },
                    new LancamentoContabilBO.Partida { IdContaContabil = host.NovaContaContabil("DEVEDORA").Id, ValorCredito = valor, IdClienteFornecedor = idFornecedor }
                }
            };
            return conta;
        }

        [Fact]
        public void ContasAPagarAreSettledAgainstAnAdvanceAndTheSettlementCancelled()
        {
            var empresa = NovaEmpresa();
            var fornecedor = NovoFornecedor();
            var contaCorrente = host.NovaContaCorrente(empresa.Id);
            contaCorrente.IdContaContabil = host.NovaContaContabil("DEVEDORA").Id;
            contaCorrente = servico.SalvaContaCorrente(host.SessionId, contaCorrente);
            // Advances are handled by the second financial service, so its client is taken
            // separately.
            var financeiro2 = host.Cliente<IFinanceiroService2>("FinanceiroService2");
            var contaContabilDosAdiantamentos = host.NovaContaContabil("DEVEDORA");
            // The advance account is held by the supplier and tied to a new ledger account; the
            // settlement below repeats both ids.
            var contaDeAdiantamento = financeiro2.SalvaContaDeAdiantamento(host.SessionId, new ContaDeAdiantamento { IdTitular = fornecedor.Id, Nome = Unico("ADIANTAMENTOS"), IdEmpresa = empresa.Id, IdContaContabil = contaContabilDosAdiantamentos.Id, Ativa = true });
            // An advance of 500 is recorded first, which covers the 150 bill settled next.
            financeiro2.SalvaAdiantamento(host.SessionId, new Adiantamento { IdAnoAgricola = CenarioDeComprasEVendas.AnoAgricola(DateTime.Today), IdContaDeAdiantamento = contaDeAdiantamento.Id, Natureza = "DEBITO", Data = DateTime.Today, Historico = Unico("ADIANTAMENTO"), Valor = 500m, NumeroDocumento = "A1", Tipo = "Dinheiro", IdContaCorrente = contaCorrente.Id });
            var titulo = servico.SalvaContaAPagar(host.SessionId, ContaAPagarProvisionada(empresa.Id, fornecedor.Id, 150m));

            // The settlement offsets the whole 150 principal of the provisioned bill; every
            // classification is an empty object, as in the payment batch.
            servico.SalvaBaixaDeContasAPagarContraAdiantamento(host.SessionId, new BaixaDeContasAPagarContraAdiantamentoBO
            {
                DataDaBaixa = DateTime.Today, IdEmpresa = empresa.Id, IdContaDeAdiantamento = contaDeAdiantamento.Id, IdTitularDaContaDeAdiantamento = fornecedor.Id,
                IdContaContabilVinculadaAosAdiantamentos = contaContabilDosAdiantamentos.Id,
                Baixas = new System.ComponentModel.BindingList<BaixaDeContasAPagarContraAdiantamentoBO.Baixa>
                {
                    new BaixaDeContasAPagarContraAdiantamentoBO.Baixa { IdAnoAgricola = titulo.IdAnoAgricola, IdContaAPagar = titulo.Id, DataVencimento = titulo.DataVencimento, NumeroDocumento = titulo.NumeroDocumento, NumeroParcela = "1", ValorPrincipal = 150m, IdFornecedor = fornecedor.Id }
                },
                TitulosABaixar = new List<ContaAPagar> { servico.ConsultaContaAPagar(host.SessionId, titulo.Id) },
                ClassificacaoDesconto = new BaixaDeContasAPagarContraAdiantamentoBO.ClassificacaoContabil(), ClassificacaoMulta = new BaixaDeContasAPagarContraAdiantamentoBO.ClassificacaoContabil(),
                ClassificacaoJuros = new BaixaDeContasAPagarContraAdiantamentoBO.ClassificacaoContabil(), ClassificacaoOutrosAcrescimos = new BaixaDeContasAPagarContraAdiantamentoBO.ClassificacaoContabil(),
                ClassificacaoVariacaoCambial = new BaixaDeContasAPagarContraAdiantamentoBO.ClassificacaoContabil()
            });
            var baixada = servico.ConsultaContaAPagar(host.SessionId, titulo.Id);
            Assert.Equal(150m, baixada.ValorPago);
            // The settlement is stored as a single payment on the bill, and its id is what
            // cancellation takes.
            var pagamento = Assert.Single(baixada.Pagamentos);

            // Cancellation uses the payment's own id, unlike the payment test, which passes the
            // whole payment object.
            servico.CancelaBaixaDeContasAPagarContraAdiantamento(host.SessionId, pagamento.Id);
            var cancelada = servico.ConsultaContaAPagar(host.SessionId, titulo.Id);
            // As after a cancelled payment, the list may be null, and both paid totals must drop
            // back to 0.
            Assert.Empty(cancelada.Pagamentos ?? new List<PagamentoDeTitulo>());
            // the bill is open again: nothing paid
            Assert.Equal(0m, cancelada.ValorPago);
            Assert.Equal(0m, cancelada.ValorPrincipalPago);
        }

        [Fact]
        public void PagamentoDeTituloNotProvisionedInTheAccountsIsRefused()
        {
            var empresa = NovaEmpresa();
            var fornecedor = NovoFornecedor();
            var contaCorrente = host.NovaContaCorrente(empresa.Id);
            // Built with NovaContaAPagar, so the bill has no ledger lines.
            var titulo = servico.SalvaContaAPagar(host.SessionId, NovaContaAPagar(empresa.Id, fornecedor.Id, 150m));
            var lote = LoteDePagamento(empresa.Id, contaCorrente.Id, titulo);
            var erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaPagamentoDeTitulo(host.SessionId, lote));
            // The message includes the bill's id. The check after it confirms the refused save
            // left nothing paid on the bill.
            Assert.Equal("O título " + titulo.Id + " não foi provisionado na contabilidade!", erro.Message);
            Assert.Equal(0m, servico.ConsultaContaAPagar(host.SessionId, titulo.Id).ValorPago);
        }

        [Fact]
        public void TransferenciaEntreContasIsSavedConsultedAndDeleted()
        {
            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            // Transfers need the ledger account named in CONTA_CONTABIL_TRANSFERENCIAS. When
            // empty, it is filled with the short code of a new ledger account, and any value
            // already set stays.
            var transitoria = administracao.ConsultaParametroDeSistemaPorNome(host.SessionId, "CONTA_CONTABIL_TRANSFERENCIAS");
            if (string.IsNullOrEmpty(transitoria.Valor))
            {
                transitoria.Valor = host.NovaContaContabil("DEVEDORA").CodigoReduzido.ToString();
                administracao.SalvaParametroDeSistema(host.SessionId, transitoria);
            }
            var empresa = NovaEmpresa();
            // Both current accounts are linked to ledger accounts and saved again; the refusal
            // test below shows an unlinked origin is rejected.
            var origem = host.NovaContaCorrente(empresa.Id);
            origem.IdContaContabil = host.NovaContaContabil("DEVEDORA").Id;
            origem = servico.SalvaContaCorrente(host.SessionId, origem);
            var destino = host.NovaContaCorrente(empresa.Id);
            destino.IdContaContabil = host.NovaContaContabil("DEVEDORA").Id;
            destino = servico.SalvaContaCorrente(host.SessionId, destino);

            // Transfer type 1 between two accounts of the same new company.
            servico.SalvaTransferenciaEntreContas(host.SessionId, new TransferenciaEntreContasDTO
            {
                Data = DateTime.Today, IdTipoDeTransferencia = 1, IdContaDeOrigem = origem.Id, IdContaDeDestino = destino.Id, Descricao = Unico("TRANSFERENCIA"),
                Valor = 99m, IdEmpresaDeOrigem = empresa.Id, IdEmpresaDeDestino = empresa.Id
            });
            // The latest transfer is looked up by type and the company pair. The company is new,
            // so this transfer is the only match.
            var ultima = servico.ConsultaUltimaTransferenciaEntreContas(host.SessionId, 1, empresa.Id, empresa.Id);
            Assert.Equal(99m, ultima.Valor);
            Assert.Equal(origem.Id, servico.ConsultaTransferenciaEntreContas(host.SessionId, ultima.Id).IdContaDeOrigem);
            // The window from yesterday to today must show the 99 on the destination account's
            // statement.
            var extrato = servico.MontaExtratoDeContaCorrente(host.SessionId, new FiltroDoExtratoDeContaCorrente { IdConta = destino.Id, DataInicial = DateTime.Today.AddDays(-1), DataFinal = DateTime.Today });
            Assert.Contains(extrato.Movimentacoes, m => m.Valor == 99m);

            servico.ExcluiTransferenciaEntreContas(host.SessionId, ultima.Id);
            // After deletion no transfer remains for the pair, so the lookup returns null.
            Assert.Null(servico.ConsultaUltimaTransferenciaEntreContas(host.SessionId, 1, empresa.Id, empresa.Id));
        }

        [Fact]
        public void TransferenciaFromAnAccountWithoutLedgerAccountIsRefused()
        {
            var empresa = NovaEmpresa();
            // Neither account is linked to a ledger account, which triggers the refusal for the
            // origin.
            var origem = host.NovaContaCorrente(empresa.Id);
            var destino = host.NovaContaCorrente(empresa.Id);
            var transferencia = new TransferenciaEntreContasDTO
            {
                Data = DateTime.Today, IdTipoDeTransferencia = 1, IdContaDeOrigem = origem.Id, IdContaDeDestino = destino.Id, Descricao = Unico("TRANSFERENCIA"),
                Valor = 99m, IdEmpresaDeOrigem = empresa.Id, IdEmpresaDeDestino = empresa.Id
            };
            var erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaTransferenciaEntreContas(host.SessionId, transferencia));
            Assert.Equal("Conta corrente de origem não vinculada a uma conta contábil!", erro.Message);
            // Nothing may be stored after the refusal: no transfer for the company pair and no
            // movement on the origin account.
            Assert.Null(servico.ConsultaUltimaTransferenciaEntreContas(host.SessionId, 1, empresa.Id, empresa.Id));
            Assert.False(servico.PossuiMovimentacaoFinanceiraDeSaldoInicial(host.SessionId, origem.Id));
        }

        [Fact]
        public void ContasAPagarAreConsolidatedIntoOne()
        {
            var empresa = NovaEmpresa();
            var fornecedor = NovoFornecedor();
            var primeira = servico.SalvaContaAPagar(host.SessionId, NovaContaAPagar(empresa.Id, fornecedor.Id, 100m));
            var segunda = servico.SalvaContaAPagar(host.SessionId, NovaContaAPagar(empresa.Id, fornecedor.Id, 50m));
            // The new bill's 150 equals the sum of the two bills being merged, 100 + 50.
            var consolidada = servico.ConsolidaContasAPagar(host.SessionId, NovaContaAPagar(empresa.Id, fornecedor.Id, 150m), new List<int> { primeira.Id, segunda.Id });
            Assert.NotEqual(0, consolidada.Id);
            var restantes = servico.ListaContasAPagarIdentificadas(host.SessionId, new[] { primeira.Id, segunda.Id, consolidada.Id });
            // Of the three ids only the consolidated bill is still returned, so the two source
            // bills are removed.
            Assert.Equal(consolidada.Id, Assert.Single(restantes).Id);
            Assert.Equal(150m, restantes[0].Valor);
        }

        [Fact]
        public void CancellingUnknownAdvanceOffsetsAndServiceAuthorisationsIsRefused()
        {
            // Id -1 matches nothing; each cancel call raises a fault whose exact text names what
            // was not found.
            Assert.Equal("Baixa de adiantamento não encontrada!", Assert.ThrowsAny<FaultException>(() => servico.CancelaBaixaDeContasAPagarContraAdiantamento(host.SessionId, -1)).Message);
            Assert.Equal("Autorizacao de pagamento não encontrada!", Assert.ThrowsAny<FaultException>(() => servico.CancelaAutorizacaoDePagamentoDeServicos(host.SessionId, -1)).Message);
        }

        /// <summary>IFinanceiroService4 is REST: the body is the JSON array of company ids, the answer the JSON of SaldosPorFornecedorDTO.</summary>
        private string ListaSaldosPorFornecedor(string corpo)
        {
            var pedido = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + host.Port + "/FinanceiroService4.svc/Relatorios/SaldosPorFornecedor/Lista");
            pedido.Method = "POST";
            pedido.ContentType = "application/json";
            // The UTF-8 byte length is written, not the string length, so non-ASCII text in the
            // body would still be sent whole.
            byte[] bytes = Encoding.UTF8.GetBytes(corpo);
            // The request stream must be written and closed before GetResponse, which sends the
            // request.
            using (var fluxo = pedido.GetRequestStream()) fluxo.Write(bytes, 0, bytes.Length);
            // GetResponse throws a WebException on error status codes, so the assertion below
            // mainly separates 200 from other success codes.
            using (var resposta = (HttpWebResponse)pedido.GetResponse())
            using (var leitor = new StreamReader(resposta.GetResponseStream()))
            {
                Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
                return leitor.ReadToEnd();
            }
        }

        [Fact]
        public void SaldosPorFornecedorAreListedAsJson()
        {
            var empresa = NovaEmpresa();
            // A new company with no bills yields an empty Itens array.
            Assert.Contains("\"Itens\":[]", ListaSaldosPorFornecedor("[" + empresa.Id + "]"));

            var fornecedor = NovoFornecedor();
            servico.SalvaContaAPagar(host.SessionId, NovaContaAPagar(empresa.Id, fornecedor.Id, 120m));
            // Two open bills, 120 and 30.5, for the same supplier and company.
            servico.SalvaContaAPagar(host.SessionId, NovaContaAPagar(empresa.Id, fornecedor.Id, 30.5m));
            string json = ListaSaldosPorFornecedor("[" + empresa.Id + "]");
            // The check is a text match, so it depends on the serializer writing these fields in
            // this order without spaces. The supplier name needs no JSON escaping because Unico
            // yields only letters, digits and a space.
            Assert.Contains("\"A\":" + empresa.Id + ",\"B\":" + fornecedor.Id, json);
            Assert.Contains("\"C\":\"" + fornecedor.Nome + "\"", json);
            // 120 + 30.5 = 150.5 is expected under G, written without trailing zeros.
            Assert.Contains("\"G\":150.5", json);
        }
    }
}
