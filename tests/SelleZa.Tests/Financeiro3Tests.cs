/*
 * Integration tests that drive the third financial service through a client proxy, against the
 * shared host and its database. Each test creates records under names or numbers made unique by a
 * GUID fragment or a random draw, so reruns and other tests in the shared database do not collide.
 * Most tests follow a save, consult, list and delete cycle, checking that each step's result shows
 * up in the next read. Helpers build the prerequisites in order: a company with a current account,
 * a supplier, payables, bank movements and balanced accounting entries. Several tests also call
 * the first and second financial services, the administration service and the accounting service
 * where a prerequisite belongs to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>
    /// The xUnit collection attribute makes every test class in the "Host" collection share one
    /// HostFixture instance and keeps those classes from running in parallel, so all tests here
    /// work in the same database and under the same session.
    /// </summary>
    [Collection("Host")]
    public class Financeiro3Tests
    {
        /// <summary>
        /// Shared fixture that provides the session id, client proxies, direct database helpers and
        /// creators for current and accounting accounts.
        /// </summary>
        private readonly HostFixture host;
        /// <summary>
        /// Proxy for the service under test, created once per test class instance from the
        /// fixture's endpoint named "FinanceiroService3".
        /// </summary>
        private readonly IFinanceiroService3 servico;

        /// <summary>
        /// xUnit injects the collection fixture here, and every service call below passes
        /// host.SessionId taken from it.
        /// </summary>
        public Financeiro3Tests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IFinanceiroService3>("FinanceiroService3");
        }

        /// <summary>
        /// Appends the first 8 hex characters of a new GUID to the prefix; for example "UF" becomes
        /// something like "UF 3f9a0c1b". Names stay unique enough that assertions such as Contains
        /// or Single on shared lists find only this test's record.
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// The two-letter acronym is fixed while the name is unique, so the listing check matches
        /// on the id as well as the acronym.
        /// </summary>
        [Fact]
        public void UnidadesDaFederacaoAreSavedConsultedListedAndDeleted()
        {
            string nome = Unico("UF");
            var uf = servico.SalvaUnidadeDaFederacao(host.SessionId, new UnidadeDaFederacao { Sigla = "ZZ", Nome = nome });
            // A non-zero id shows that the save returned the stored entity and not the object that
            // was sent.
            Assert.NotEqual(0, uf.Id);
            Assert.Equal(nome, servico.ConsultaUnidadeDaFederacao(host.SessionId, uf.Id).Nome);
            Assert.Contains(servico.ListaUnidadesDaFederacao(host.SessionId), u => u.Id == uf.Id && u.Sigla == "ZZ");
            servico.ExcluiUnidadeDaFederacao(host.SessionId, uf);
            // Deletion takes the whole entity, not just its id; the list is read again to prove
            // the record is gone.
            Assert.DoesNotContain(servico.ListaUnidadesDaFederacao(host.SessionId), u => u.Id == uf.Id);
        }

        [Fact]
        public void RelatorioDePagamentosAFornecedoresOfACompanyWithoutPaymentsIsEmpty()
        {
            // A company name that no record can carry, so the report for a full year must have no
            // rows.
            var pagamentos = servico.MontaRelatorioDePagamentosAFornecedores(host.SessionId, Unico("EMPRESA"), new DateTime(2026, 1, 1), new DateTime(2026, 12, 31));
            // A null result is treated as an empty list, so the test accepts either form of "no
            // payments".
            Assert.Empty(pagamentos ?? new List<PagamentoAFornecedorDTO>());
        }

        [Fact]
        public void FluxosDeCaixaAreBuiltFromTheFilterTheServiceGives()
        {
            // the number of columns of the monthly cash flow is a system parameter (empty in a new database)
            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            // The layout2 builder sizes its columns from this parameter, so the parameter must
            // hold a number before the flow is built.
            var colunas = administracao.ConsultaParametroDeSistemaPorNome(host.SessionId, "COLUNAS_FLUXO_DE_CAIXA_MENSAL");
            if (string.IsNullOrEmpty(colunas.Valor))
            {
                // Only an empty value is replaced; a value left by an earlier run is kept, which
                // is why the assertion below reads the parameter again instead of expecting 6.
                colunas.Valor = "6";
                administracao.SalvaParametroDeSistema(host.SessionId, colunas);
            }
            // The service supplies the filter with its account list, and the test adjusts only the
            // interval, the business-unit flag and the account selection.
            var filtro = servico.MontaFiltroFluxoDeCaixa(host.SessionId);
            Assert.NotNull(filtro);
            filtro.Intervalo = "MENSAL";
            filtro.QualquerUnidadeDeNegocio = true;
            // Every account is deselected, and together with any business unit this gives a flow
            // with no account restriction from the filter.
            foreach (var conta in filtro.Contas)
                conta.Selected = false;
            var layout2 = servico.MontaFluxoDeCaixaLayout2(host.SessionId, filtro);
            // With a monthly interval, the column count must equal the parameter, for example 6
            // columns when the parameter was just set to "6".
            Assert.Equal(int.Parse(administracao.ConsultaParametroDeSistemaPorNome(host.SessionId, "COLUNAS_FLUXO_DE_CAIXA_MENSAL").Valor), layout2.Colunas.Count);

            // The projected flow takes its own DTO, and empty id lists plus any business unit are
            // enough for it to build without error.
            var projetado = servico.MontaFluxoDeCaixaProjetado(host.SessionId, new FiltroDoFluxoDeCaixaProjetadoDTO
            {
                Intervalo = "MENSAL", IdsEmpresas = new List<int>(), IdsContasCorrentes = new List<int>(), IdsUnidadesDeNegocio = new List<int>(), QualquerUnidadeDeNegocio = true
            });
            Assert.NotNull(projetado);
        }

        [Fact]
        public void FluxoDeCaixaRealizadoOfAPeriodWithoutMovementsStartsFromZero()
        {
            host.Graus(); // the report is built over the chart's levels, which a fresh database has yet to get
            // The filter uses the DTO's own constants for the synthetic level and the
            // classification order, and its company and account lists are empty.
            var realizado = servico.ConsultaFluxoDeCaixaRealizado(host.SessionId, new FiltroDoFluxoDeCaixaRealizadoDTO
            {
                Intervalo = "IntervaloMensal", DataInicial = new DateTime(2026, 1, 1), DataFinal = new DateTime(2026, 12, 31),
                Grau = FiltroDoFluxoDeCaixaRealizadoDTO.GrauSintetico, Ordem = FiltroDoFluxoDeCaixaRealizadoDTO.OrdemDeClassificacao,
                IdsEmpresas = new List<int>(), IdsContasCorrentes = new List<int>()
            });
            // A monthly interval spanning January to December of one year produces one interval
            // per month, 12 in all, even when no movement falls in the period.
            Assert.Equal(12, realizado.Intervalos.Count);
        }

        [Fact]
        public void FiltrosDeFluxoDeCaixaAreSavedByNameListedAndDeleted()
        {
            string nome = Unico("FILTRO");
            // The preferred-filter name is the key for saving and consulting, so a unique name
            // isolates this test's filter.
            var filtro = servico.MontaFiltroFluxoDeCaixa(host.SessionId);
            filtro.Intervalo = "MENSAL";
            filtro.NomeDoFiltroPreferido = nome;
            servico.SalvaFiltroDoFluxoDeCaixa(host.SessionId, filtro);
            // The filter is read back by name, and the id it returns is the one used for deletion
            // below.
            var salvo = servico.ConsultaFiltroDeFluxoDeCaixa(host.SessionId, nome);
            Assert.Equal(nome, salvo.Nome);
            Assert.Contains(servico.ListaFiltrosDeFluxoDeCaixa(host.SessionId), f => f.Nome == nome);

            string nomeProjetado = Unico("FILTRO PROJETADO");
            // The projected filter is saved through its own method, with a weekly interval and the
            // purchase-order flag off, so the read-back can tell it apart from the default.
            servico.SalvaFiltroDoFluxoDeCaixaProjetado(host.SessionId, new FiltroDoFluxoDeCaixaProjetadoDTO
            {
                Intervalo = "SEMANAL", NomeDoFiltroPreferido = nomeProjetado, IdsEmpresas = new List<int>(), IdsContasCorrentes = new List<int>(),
                IdsUnidadesDeNegocio = new List<int>(), ConsiderarOrdensDeCompra = false, ConsiderarContasAPagarVencidas = true
            });
            // The same consult-by-name method returns the projected filter, and its purchase-order
            // flag must come back false as it was saved.
            var projetado = servico.ConsultaFiltroDeFluxoDeCaixa(host.SessionId, nomeProjetado);
            Assert.False(projetado.ConsiderarOrdensDeCompra);
            Assert.Contains(servico.ListaFiltrosDoFluxoDeCaixaProjetado(host.SessionId), f => f.Nome == nomeProjetado);

            // Both kinds of filter are deleted through the same method by id, and afterwards
            // neither name may appear in the regular filter list.
            servico.ExcluiFiltroDeFluxoDeCaixa(host.SessionId, salvo.Id);
            servico.ExcluiFiltroDeFluxoDeCaixa(host.SessionId, projetado.Id);
            Assert.DoesNotContain(servico.ListaFiltrosDeFluxoDeCaixa(host.SessionId), f => f.Nome == nome || f.Nome == nomeProjetado);
        }

        /// <summary>
        /// Creates a legal-entity partner marked as both supplier and customer, so it can serve as
        /// a supplier for payables and as a customer for invoices and receivables.
        /// </summary>
        private ClienteFornecedorBO NovoFornecedor()
        {
            // The tax number is 8 random digits followed by a fixed 6-digit suffix. The
            // municipality is the first one listed, so at least one municipality must exist or
            // First throws.
            var fornecedor = new ClienteFornecedorBO
            {
                Nome = Unico("FORNECEDOR"), Juridica = true, Cnpj = Sorteio.Next(10000000, 99999999) + "000199", IdMunicipio = servico.ListaMunicipios(host.SessionId).First().Id,
                IsFornecedor = true, IsCliente = true, Ativo = true, IdsCategorias = new List<int>(), ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente>()
            };
            // Saving goes through the first financial service, and only the returned id is copied
            // back onto the object that the callers use.
            fornecedor.Id = host.Cliente<IFinanceiroService>("FinanceiroService").SalvaClienteFornecedor(host.SessionId, fornecedor).Id;
            return fornecedor;
        }

        /// <summary>
        /// Saves a payable due in 10 days with a random 8-character document number. Without
        /// comPartidas its accounting entry has an empty entry list; with it, the entry gets its
        /// date, company, crop year, history, origin, value and one balanced debit and credit pair.
        /// </summary>
        private ContaAPagar NovaContaAPagar(int idEmpresa, int idFornecedor, decimal valor, bool comPartidas = false)
        {
            // The entry list is always created, so the service never receives a null list even
            // when no lines are added.
            var lancamento = new LancamentoContabilBO { Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>() };
            if (comPartidas)
            {
                lancamento.DataReferencia = DateTime.Today;
                lancamento.IdEmpresa = idEmpresa;
                lancamento.IdAnoAgricola = CenarioDeComprasEVendas.AnoAgricola(DateTime.Today);
                lancamento.Historico = "TITULO";
                lancamento.Origem = "ContasAPagar";
                lancamento.Valor = valor;
                AdicionaPartidas(lancamento, valor);
            }
            // Value and principal are both set to valor, and the cash-flow date equals the due
            // date. The saved payable is returned so callers can read its id and document number.
            return host.Cliente<IFinanceiroService>("FinanceiroService").SalvaContaAPagar(host.SessionId, new ContaAPagar
            {
                IdAnoAgricola = CenarioDeComprasEVendas.AnoAgricola(DateTime.Today), IdEmpresa = idEmpresa, IdFornecedor = idFornecedor, IdMoeda = 1, Tipo = "Titulo", NumeroDocumento = Guid.NewGuid().ToString("N").Substring(0, 8), NumeroParcela = "1",
                DataEmissao = DateTime.Today, DataVencimento = DateTime.Today.AddDays(10), DataFluxoDeCaixa = DateTime.Today.AddDays(10), Valor = valor, ValorPrincipal = valor,
                Origem = "Contas a pagar", LancamentoContabil = lancamento
            });
        }

        [Fact]
        public void ContasAPagarEAReceberArePresentedByPartnerAndWithOrigins()
        {
            // The current account is created only to obtain a fresh company for the payable.
            var conta = NovaConta();
            var fornecedor = NovoFornecedor();
            string documento = NovaContaAPagar(conta.IdEmpresa, fornecedor.Id, 432.10m).NumeroDocumento;

            // The document number picks out this test's row from the list of all suppliers'
            // payables, and Single fails if it appears twice.
            var porFornecedor = servico.ListaContasAPagarPorFornecedor(host.SessionId, true, true);
            var linha = porFornecedor.Details.Single(d => d.NumeroDocumento == documento);
            Assert.Equal(fornecedor.Id, linha.IdFornecedor);
            Assert.Equal(432.10m, linha.Valor);
            // With the second flag false, the new payable must not be listed.
            Assert.DoesNotContain(servico.ListaContasAPagarPorFornecedor(host.SessionId, true, false).Details, d => d.NumeroDocumento == documento);

            // The receivables and with-origins listings are only checked for returning a result.
            Assert.NotNull(servico.ListaContasAReceberPorCliente(host.SessionId, true, true));
            Assert.NotNull(servico.ListaContasAPagarComOrigens(host.SessionId));
            Assert.NotNull(servico.ListaContasAReceberComOrigens(host.SessionId));
        }

        [Fact]
        public void AdiantamentosDeClientesReportNeedsItsAccountAndACustomerWithoutAdvancesHasZeroBalance()
        {
            // without the advances account in the system parameters the report refuses
            var erro = Assert.Throws<FaultException<ExceptionDetail>>(() => servico.MontaRelatorioDeAdiantamentosDeClientes(host.SessionId, new DateTime(2026, 12, 31)));
            Assert.StartsWith("A conta contábil de adiantamentos de clientes não foi encontrada.", erro.Message);
            // Customer and company ids that no record can have must give a balance of zero and not
            // an error.
            Assert.Equal(0m, servico.ConsultaSaldoDeAdiantamentosDeCliente(host.SessionId, int.MaxValue, int.MaxValue));
        }

        [Fact]
        public void MunicipiosAreSavedConsultedByIdAndIbgeCodeListedAndDeleted()
        {
            // A random 7-digit IBGE code between 9000000 and 9999999 keeps the lookup by code
            // unique to this record.
            string codigo = new Random().Next(9000000, 9999999).ToString();
            string nome = Unico("MUNICIPIO");
            // The state id is a fixed value that must exist in the database for the save to
            // succeed.
            var municipio = servico.SalvaMunicipio(host.SessionId, new Municipio { Nome = nome, CodigoIBGE = codigo, IdEstado = 41 });
            Assert.NotEqual(0, municipio.Id);
            Assert.Equal(nome, servico.ConsultaMunicipio(host.SessionId, municipio.Id).Nome);
            // The lookup by IBGE code must find the same id as the save returned.
            Assert.Equal(municipio.Id, servico.ConsultaMunicipioPeloCodigoIBGE(host.SessionId, codigo).Id);
            Assert.Contains(servico.ListaMunicipios(host.SessionId), m => m.Id == municipio.Id);
            // The BO listing carries the IBGE code, so the check also compares the code.
            Assert.Contains(servico.ListaMunicipiosBO(host.SessionId), m => m.Id == municipio.Id && m.CodigoIBGE == codigo);
            servico.ExcluiMunicipio(host.SessionId, municipio);
            // After deletion, consulting by id returns null instead of throwing.
            Assert.Null(servico.ConsultaMunicipio(host.SessionId, municipio.Id));
        }

        [Fact]
        public void MoedasAndTheirDailyValuesAreSavedConsultedAndDeleted()
        {
            string nome = Unico("MOEDA");
            var idMoeda = servico.SalvaMoeda(host.SessionId, new Moeda { Nome = nome, Simbolo = "X$" }).Id;
            Assert.Contains(servico.ListaMoedas(host.SessionId), m => m.Id == idMoeda && m.Nome == nome);

            var data = new DateTime(2026, 3, 10);
            // A single quote is stored, with buy 5.1 and sell 5.2 on one day.
            var idValor = servico.SalvaValorDeMoeda(host.SessionId, new ValorDeMoeda { IdMoeda = idMoeda, Data = data, ValorCompra = 5.1m, ValorVenda = 5.2m }).Id;
            Assert.Equal(5.2m, servico.ConsultaValorDeMoedaDataExata(host.SessionId, idMoeda, data).ValorVenda);
            // Three days after the stored day, the non-exact consult still returns that quote (buy
            // 5.1), while the exact-date consult above matches only the stored day.
            Assert.Equal(5.1m, servico.ConsultaValorDeMoeda(host.SessionId, idMoeda, data.AddDays(3)).ValorCompra);
            // The listing is by currency, year and month, and the quote's date falls in that
            // month.
            Assert.Contains(servico.ListaValoresDeMoeda(host.SessionId, idMoeda, 2026, 3), v => v.Id == idValor);

            servico.ExcluiValorDeMoeda(host.SessionId, idValor);
            // With its only quote deleted, the currency's month listing is empty, and the currency
            // itself can then be deleted.
            Assert.Empty(servico.ListaValoresDeMoeda(host.SessionId, idMoeda, 2026, 3));
            servico.ExcluiMoeda(host.SessionId, idMoeda);
            Assert.DoesNotContain(servico.ListaMoedas(host.SessionId), m => m.Id == idMoeda);
        }

        [Fact]
        public void RecibosAreSavedConsultedByOriginAndDeleted()
        {
            // A receipt is found by origin name and origin id, so a unique origin name with a
            // fixed id 7 isolates it.
            string origem = Unico("ORIGEM");
            var recibo = servico.SalvaRecibo(host.SessionId, new Recibo { Origem = origem, IdOrigem = 7, DataDeEmissao = new DateTime(2026, 5, 2), Valor = 150.75m, Texto = "Recebi" });
            Assert.NotEqual(0, recibo.Id);
            var consultado = servico.ConsultaRecibo(host.SessionId, origem, 7);
            Assert.Equal(150.75m, consultado.Valor);
            Assert.Equal("Recebi", consultado.Texto);
            servico.ExcluiRecibo(host.SessionId, recibo.Id);
            // Once the receipt is deleted, the same origin pair returns null.
            Assert.Null(servico.ConsultaRecibo(host.SessionId, origem, 7));
        }

        [Fact]
        public void FaixasDePrazoDePagamentoAreSavedWithTheirTermsListedAndDeleted()
        {
            // A random limit from 100000 to 999999 tells this range apart from others in the list.
            decimal limite = new Random().Next(100000, 999999);
            // Two instalments of 50% each, at 30 and 60 days, are saved along with the range.
            var faixa = servico.SalvaFaixaDePrazoDePagamento(host.SessionId, new FaixaDePrazoDePagamentoBO
            {
                ValorLimite = limite,
                Prazos = new List<FaixaDePrazoDePagamentoBO.Prazo>
                {
                    new FaixaDePrazoDePagamentoBO.Prazo { NumeroDaParcela = 1, Percentagem = 50, DiasDePrazo = 30 },
                    new FaixaDePrazoDePagamentoBO.Prazo { NumeroDaParcela = 2, Percentagem = 50, DiasDePrazo = 60 }
                }
            });
            Assert.NotEqual(0, faixa.Id);
            var consultada = servico.ConsultaFaixaDePrazoDePagamento(host.SessionId, faixa.Id);
            Assert.Equal(limite, consultada.ValorLimite);
            // The terms are ordered by instalment number before the comparison, so the check does
            // not depend on the order the service returns them in: instalment 1 gives 30 days and
            // instalment 2 gives 60.
            Assert.Equal(new[] { 30, 60 }, consultada.Prazos.OrderBy(p => p.NumeroDaParcela).Select(p => p.DiasDePrazo));
            Assert.Contains(servico.ListaFaixasDePrazosDePagamento(host.SessionId), f => f.Id == faixa.Id);
            servico.ExcluiFaixaDePrazoDePagamento(host.SessionId, faixa.Id);
            Assert.DoesNotContain(servico.ListaFaixasDePrazosDePagamento(host.SessionId), f => f.Id == faixa.Id);
        }

        [Fact]
        public void CategoriasDeClienteFornecedorAreSavedConsultedListedAndDeleted()
        {
            string nome = Unico("CATEGORIA");
            // The category is saved as active, and only its returned id is kept for the later
            // checks.
            var id = servico.SalvaCategoriaDeClienteFornecedor(host.SessionId, new CategoriaDeClienteFornecedorBO { Nome = nome, Ativa = true }).Id;
            Assert.Equal(nome, servico.ConsultaCategoriaDeClienteFornecedor(host.SessionId, id).Nome);
            Assert.Contains(servico.ListaCategoriasDeClientesFornecedores(host.SessionId), c => c.Id == id);
            servico.ExcluiCategoriaDeClienteFornecedor(host.SessionId, id);
            Assert.DoesNotContain(servico.ListaCategoriasDeClientesFornecedores(host.SessionId), c => c.Id == id);
        }

        /// <summary>
        /// Saves a bank movement dated and due on data, with situation "N" and the given nature
        /// (ENTRADA or SAIDA). Its accounting entry always carries date, company, origin and value,
        /// and gets balanced lines only when comPartidas is set.
        /// </summary>
        private MovimentacaoFinanceira NovaMovimentacao(ContaCorrenteBO conta, DateTime data, string natureza, decimal valor, bool comPartidas = false)
        {
            var lancamento = new LancamentoContabilBO { DataReferencia = data, IdEmpresa = conta.IdEmpresa, Origem = "MovimentacaoFinanceira", Historico = "DEPOSITO", Valor = valor, Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>() };
            if (comPartidas)
                AdicionaPartidas(lancamento, valor);
            return servico.SalvaMovimentacaoFinanceira(host.SessionId, new MovimentacaoFinanceira
            {
                IdContaCorrente = conta.Id, IdEmpresa = conta.IdEmpresa, Data = data, DataVencimento = data, Descricao = Unico("DEPOSITO"), Situacao = "N",
                Origem = "Movimentação Financeira", Natureza = natureza, Valor = valor, LancamentoContabil = lancamento
            });
        }

        /// <summary>One debit and one credit line, on accounts of their own, with a business unit.</summary>
        private void AdicionaPartidas(LancamentoContabilBO lancamento, decimal valor)
        {
            var contabilidade = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService");
            var debito = host.NovaContaContabil("DEVEDORA");
            var credito = host.NovaContaContabil("CREDORA");
            int idUnidade = contabilidade.SalvaUnidadeDeNegocio(host.SessionId, new UnidadeDeNegocioBO { Nome = Unico("UN") }).Id;
            lancamento.Partidas.Add(new LancamentoContabilBO.Partida { IdContaContabil = debito.Id, CodigoReduzidoDaContaContabil = debito.CodigoReduzido, IdUnidadeDeNegocios = idUnidade, ValorDebito = valor });
            lancamento.Partidas.Add(new LancamentoContabilBO.Partida { IdContaContabil = credito.Id, CodigoReduzidoDaContaContabil = credito.CodigoReduzido, IdUnidadeDeNegocios = idUnidade, ValorCredito = valor });
        }


        [Fact]
        public void MovimentacoesFinanceirasAreSavedConsultedChangedAndDeleted()
        {
            var conta = NovaConta();
            // The movement is an inflow of 1000 with balanced entry lines.
            var movimentacao = NovaMovimentacao(conta, new DateTime(2026, 2, 1), "ENTRADA", 1000m, true);
            Assert.NotEqual(0, movimentacao.Id);
            var consultada = servico.ConsultaMovimentacaoFinanceira(host.SessionId, movimentacao.Id);
            Assert.Equal(1000m, consultada.Valor);
            Assert.Equal(conta.Id, consultada.IdContaCorrente);

            // The situation change also records the bank document number, which is read back below
            // as NumeroDoDocumentoBancario.
            servico.AlteraSituacaoDeMovimentacaoFinanceira(host.SessionId, movimentacao.Id, "C", "DOC123");
            servico.AlteraVencimentoDeMovimentacaoFinanceira(host.SessionId, movimentacao.Id, new DateTime(2026, 2, 5));
            servico.AlteraDataDeMovimentacaoFinanceira(host.SessionId, movimentacao.Id, new DateTime(2026, 2, 3));
            consultada = servico.ConsultaMovimentacaoFinanceira(host.SessionId, movimentacao.Id);
            Assert.Equal("C", consultada.Situacao);
            Assert.Equal("DOC123", consultada.NumeroDoDocumentoBancario);
            // Only the date parts are compared, so any time component the service stores does not
            // affect the check.
            Assert.Equal(new DateTime(2026, 2, 5), consultada.DataVencimento.Date);
            Assert.Equal(new DateTime(2026, 2, 3), consultada.Data.Date);

            servico.ExcluiMovimentacaoFinanceira(host.SessionId, movimentacao.Id);
            Assert.Null(servico.ConsultaMovimentacaoFinanceira(host.SessionId, movimentacao.Id));
            // An empty list of bank entries matches no movement and returns an empty result.
            Assert.Empty(servico.ListaMovimentacoesFinanceirasCorrespondentes(host.SessionId, conta.Id, new List<LancamentoBancarioDTO>()));
        }

        [Fact]
        public void FolhasDePagamentoOfADateWithoutSheetsAreNone()
        {
            Assert.NotNull(servico.ListaDatasDeFolhasDePagamento(host.SessionId));
            // A payroll date at which no sheet exists gives an empty list, while the dates listing
            // only has to return something.
            Assert.Empty(servico.ListaFolhasDePagamento(host.SessionId, new DateTime(1901, 1, 31)));
        }

        [Fact]
        public void EventosDeFolhaDePagamentoAreSavedConsultedListedAndDeleted()
        {
            // A 6-character code from a GUID keeps the event code unique for the listing check.
            string codigo = Guid.NewGuid().ToString("N").Substring(0, 6);
            string nome = Unico("EVENTO");
            var evento = servico.SalvaEventoDeFolhaDePagamento(host.SessionId, new EventoDeFolhaDePagamentoDTO { Codigo = codigo, Nome = nome, Tipo = "PROVENTO", Categoria = "SALARIO", Situacao = true });
            Assert.NotEqual(0, evento.Id);
            Assert.Equal(nome, servico.ConsultaEventoDeFolhaDePagamento(host.SessionId, evento.Id).Nome);
            Assert.Contains(servico.ListaEventosDeFolhaDePagamento(host.SessionId), e => e.Id == evento.Id && e.Codigo == codigo);
            servico.ExcluiEventoDeFolhaDePagamento(host.SessionId, evento.Id);
            Assert.DoesNotContain(servico.ListaEventosDeFolhaDePagamento(host.SessionId), e => e.Id == evento.Id);
            // Payroll parameters are only checked for returning a result.
            Assert.NotNull(servico.ListaParametrosDeFolhaDePagamento(host.SessionId));
        }

        [Fact]
        public void BoletosBancariosOfUnknownReceivablesAndNumbersAreNone()
        {
            // A random 10-character number that no slip can carry.
            string nossoNumero = Guid.NewGuid().ToString("N").Substring(0, 10);
            // Receivable ids and numbers that do not exist give empty lists, and the single
            // consult with a null receivable id returns null.
            Assert.Empty(servico.ListaBoletosDeContasAReceber(host.SessionId, new List<int> { int.MaxValue }));
            Assert.Empty(servico.ListaBoletosBancariosPeloNossoNumero(host.SessionId, new List<string> { nossoNumero }, "0000"));
            Assert.Null(servico.ConsultaBoletoBancarioPeloNossoNumero(host.SessionId, nossoNumero, null));
            // Registering the sending of slips for an unknown receivable must not throw; the test
            // has no other check for it.
            servico.RegistraEnvioDeBoletosBancarios(host.SessionId, new List<int> { int.MaxValue });
        }

        [Fact]
        public void BoletosAreMadeForEveryInstalmentOfAnInvoice()
        {
            var conta = NovaConta();
            // A service invoice with no items or discounts and two instalments: 100 due in 30 days
            // and 200 due in 60.
            var fatura = host.Cliente<IVendasService>("VendasService").SalvaFatura(host.SessionId, new FaturaBO
            {
                TipoDeFatura = "Serviços", DataDeEmissao = DateTime.Today, IdEmpresa = conta.IdEmpresa, IdCliente = NovoFornecedor().Id, Observacoes = Unico("FATURA"),
                Itens = new System.ComponentModel.BindingList<FaturaBO.Item>(), Descontos = new System.ComponentModel.BindingList<FaturaBO.Desconto>(),
                Duplicatas = new System.ComponentModel.BindingList<FaturaBO.Duplicata>
                {
                    new FaturaBO.Duplicata { NumeroParcela = "1", DataVencimento = DateTime.Today.AddDays(30), Valor = 100m },
                    new FaturaBO.Duplicata { NumeroParcela = "2", DataVencimento = DateTime.Today.AddDays(60), Valor = 200m }
                }
            });
            // Slips are generated for the invoice against the new current account.
            var boletos = servico.GeraBoletosBancariosAPartirDeFaturas(host.SessionId, new List<int> { fatura.Id }, conta.Id);
            // One slip per instalment, compared as a sequence, so the slips must come back in
            // instalment order: 100 then 200.
            Assert.Equal(new[] { 100m, 200m }, boletos.Select(b => b.Valor));
        }

        [Fact]
        public void BoletosKeepTheAccountSavableAndAreFoundAndSettledByTheirNossoNumero()
        {
            var financeiro = host.Cliente<IFinanceiroService>("FinanceiroService");
            var financeiro2 = host.Cliente<IFinanceiroService2>("FinanceiroService2");
            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            // The receipt history parameter is read because the return-file settlement builds its
            // description from it.
            var historico = administracao.ConsultaParametroDeSistemaPorNome(host.SessionId, "HISTORICO_RECEBIMENTOS_DE_TITULOS");
            // a return file's receipts are consolidated: their description repeats the block in braces per receivable
            if (historico.Valor == null || !historico.Valor.Contains("{"))
            {
                // Only a value that lacks a braced block is replaced, and a template already set
                // by another run is kept.
                historico.Valor = "RECEBTO [NomeDoCliente] {[NumeroDocumento]}";
                administracao.SalvaParametroDeSistema(host.SessionId, historico);
            }
            // a collection account whose licence is for bank 001: a nosso número of 10 digits
            var conta = NovaConta();
            // A 7-digit draw padded to 10 digits; for example 1234567 becomes "0001234567". This
            // is the next nosso número of the account.
            string numero = Sorteio.Next(1000000, 9999999).ToString("0000000000");
            conta.Numero = Sorteio.Next(100000, 999999).ToString();
            conta.ProximoNossoNumero = numero;
            // The account gets its own accounting account, which the settlement can post against.
            conta.IdContaContabil = host.NovaContaContabil("DEVEDORA").Id;
            conta = financeiro.SalvaContaCorrente(host.SessionId, conta);
            // The collection licence row is inserted straight into the database inside a
            // transaction, with the same licence text the component below is given.
            HostFixture.NoBancoComTransacao(db => HostFixture.Insere(db, new LicencaCobranca { IdContaCorrente = conta.Id, Licenca = "Banco=001" }));
            // a receivable posted against the customer, as receiving requires
            var cliente = NovoFornecedor();
            int idAno = CenarioDeComprasEVendas.AnoAgricola(DateTime.Today);
            // The receivable's entry debits a new account tagged with the customer and credits
            // another for 70, so there is a customer posting for the settlement to work against.
            var titulo = financeiro2.SalvaContaAReceber(host.SessionId, new ContaAReceber
            {
                IdAnoAgricola = idAno, IdEmpresa = conta.IdEmpresa, IdCliente = cliente.Id, IdMoeda = 1, Tipo = "Titulo", NumeroDocumento = Guid.NewGuid().ToString("N").Substring(0, 8), NumeroParcela = "1",
                DataEmissao = DateTime.Today, DataVencimento = DateTime.Today.AddDays(10), DataFluxoDeCaixa = DateTime.Today.AddDays(10), ValorPrincipal = 70m, Origem = "Contas a receber",
                LancamentoContabil = new LancamentoContabilBO
                {
                    IdAnoAgricola = idAno, IdEmpresa = conta.IdEmpresa, DataReferencia = DateTime.Today, Historico = "VENDA", Origem = "ContasAReceber", Valor = 70m,
                    Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>
                    {
                        new LancamentoContabilBO.Partida { IdContaContabil = host.NovaContaContabil("DEVEDORA").Id, ValorDebito = 70m, IdClienteFornecedor = cliente.Id },
                        new LancamentoContabilBO.Partida { IdContaContabil = host.NovaContaContabil("CREDORA").Id, ValorCredito = 70m }
                    }
                }
            });

            // Exactly one slip is expected for the single receivable, and Assert.Single returns
            // it.
            var boleto = Assert.Single(servico.GeraBoletosBancariosAPartirDeContasAReceber(host.SessionId, new List<int> { titulo.Id }, conta.Id));
            // The full nosso número is the 10-digit number, a hyphen and the check digit from
            // BoletosTests.Modulo11.
            Assert.Equal(numero + "-" + BoletosTests.Modulo11(numero), boleto.NossoNumeroCompleto);
            // the account saves after the slip and after the adjustment moved its next number
            string proximo = (long.Parse(numero) + 1).ToString("0000000000");
            var lida = financeiro.ConsultaContaCorrente(host.SessionId, conta.Id);
            Assert.Equal(proximo, lida.ProximoNossoNumero);
            // The next number is moved back to the one already used and saved, and the adjustment
            // must then move it past the issued slip again, back to proximo.
            lida.ProximoNossoNumero = numero;
            financeiro.SalvaContaCorrente(host.SessionId, lida);
            servico.AjustaNossoNumeroDosBoletosBancarios(host.SessionId, conta.Id);
            lida = financeiro.ConsultaContaCorrente(host.SessionId, conta.Id);
            Assert.Equal(proximo, lida.ProximoNossoNumero);
            // Saving the account read after the adjustment must succeed, which is the point the
            // test name makes.
            financeiro.SalvaContaCorrente(host.SessionId, lida);

            // Searching by the full nosso número together with the account number finds exactly
            // this slip.
            Assert.Equal(boleto.Id, Assert.Single(servico.ListaBoletosBancariosPeloNossoNumero(host.SessionId, new List<string> { boleto.NossoNumeroCompleto }, conta.Numero)).Id);
            // Consulting by nosso número with the receivable id returns the same slip.
            Assert.Equal(boleto.Id, servico.ConsultaBoletoBancarioPeloNossoNumero(host.SessionId, boleto.NossoNumeroCompleto, titulo.Id).Id);

            // a return file's payment, read by the component, settles the slip's receivable
            string hoje = DateTime.Today.ToString("ddMMyy"), arquivo = System.IO.Path.GetTempFileName();
            // The temporary file holds three lines built by BoletosTests.Linha: a header, one
            // detail carrying the nosso número with a leading zero and its check digit, and a
            // trailer. The lines end with CRLF.
            System.IO.File.WriteAllText(arquivo, string.Join("\r\n", BoletosTests.Linha(1, "02RETORNO", 77, "001", 95, hoje, 109, "00001", 395, "000001"),
                BoletosTests.Linha(1, "1", 63, "0" + numero + BoletosTests.Modulo11(numero), 109, "06", 111, hoje, 254, "0000000007000", 296, hoje, 395, "000002"),
                BoletosTests.Linha(1, "9", 395, "000003")) + "\r\n");
            // The component is given the same licence text as the inserted licence row and reads
            // the file from its temp directory using the CNAB400 layout.
            var componente = new CobreBemX.ContaCorrenteClass { ArquivoLicencaTexto = "Banco=001" };
            componente.ArquivoRetorno.Diretorio = System.IO.Path.GetDirectoryName(arquivo);
            componente.ArquivoRetorno.Arquivo = System.IO.Path.GetFileName(arquivo);
            componente.ArquivoRetorno.Layout = "CNAB400";
            componente.CarregaArquivosRetorno();
            // Single requires that the file yields exactly one collection occurrence.
            var ocorrencia = componente.OcorrenciasCobranca.Single();
            // The return file is saved with one detail copied field by field from the occurrence,
            // and the paid value is cast to decimal.
            financeiro2.SalvaArquivoDeRetornoDeCobranca(host.SessionId, new ArquivoDeRetornoDeCobrancaDTO
            {
                IdContaCorrente = conta.Id, Sequencia = componente.ArquivoRetorno.Sequencia, Nome = componente.ArquivoRetorno.Arquivo, DataDaGravacao = componente.ArquivoRetorno.DataGravacao,
                Detalhes = new List<ArquivoDeRetornoDeCobrancaDTO.Detalhe> { new ArquivoDeRetornoDeCobrancaDTO.Detalhe
                {
                    NossoNumero = ocorrencia.NossoNumero, CodigoDaOcorrencia = ocorrencia.CodigoOcorrencia, IsPagamento = ocorrencia.Pagamento,
                    DataDaOcorrencia = ocorrencia.DataOcorrencia, DataDoCredito = ocorrencia.DataCredito, ValorRecebido = (decimal)ocorrencia.ValorPago
                } }
            });
            // Saving the return file must settle the receivable: its principal received becomes
            // the full 70.
            Assert.Equal(70m, financeiro2.ConsultaContaAReceber(host.SessionId, titulo.Id).ValorPrincipalRecebido);
            // The occurrence is listed for today's range and linked to the receivable.
            Assert.Contains(financeiro2.ListaOcorrenciasDeCobranca(host.SessionId, DateTime.Today, DateTime.Today), o => o.IdContaAReceber == titulo.Id);
        }

        [Fact]
        public void DocumentosEmMoedaEstrangeiraUnknownAreNone()
        {
            // A document id that no record can have gives an empty list for the given document
            // type.
            Assert.Empty(servico.ListaDocumentosEmMoedaEstrangeira(host.SessionId, "CONTA A PAGAR", new List<int> { int.MaxValue }));
        }

        /// <summary>
        /// A single shared generator for the random tax numbers, account numbers and dates used
        /// across the tests.
        /// </summary>
        private static readonly Random Sorteio = new Random();

        /// <summary>
        /// Creates an active legal-entity company with a random tax number and no addresses, then a
        /// current account for it through the fixture. Callers use both the account's id and its
        /// IdEmpresa.
        /// </summary>
        private ContaCorrenteBO NovaConta()
        {
            var empresa = new EmpresaBO { Nome = Unico("EMPRESA"), RazaoSocial = Unico("RAZAO"), Natureza = "JURIDICA", CnpjCpf = Sorteio.Next(10000000, 99999999).ToString() + "000100", Ativa = true, Enderecos = new Domain.type.ExtendedBindingList<EmpresaBO.Endereco>() };
            int idEmpresa = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService").SalvaEmpresa(host.SessionId, empresa).Id;
            return host.NovaContaCorrente(idEmpresa);
        }

        [Fact]
        public void SubstituicaoDeBaixasListsTheSuppliersPayablesAndWriteOffs()
        {
            // A supplier id that no record can have gives empty payable and write-off lists.
            var vazia = servico.ConsultaSubstituicaoDeBaixas(host.SessionId, int.MaxValue);
            Assert.Empty(vazia.ContasAPagar);
            Assert.Empty(vazia.Baixas);

            var conta = NovaConta();
            var fornecedor = NovoFornecedor();
            // The new supplier has exactly one payable, of 789, and nothing written off yet.
            var contaAPagar = NovaContaAPagar(conta.IdEmpresa, fornecedor.Id, 789m);
            var substituicao = servico.ConsultaSubstituicaoDeBaixas(host.SessionId, fornecedor.Id);
            var listada = Assert.Single(substituicao.ContasAPagar);
            Assert.Equal(contaAPagar.Id, listada.Id);
            Assert.Equal(789m, listada.Valor);
            Assert.Empty(substituicao.Baixas);
        }

        [Fact]
        public void AutorizacoesDePagamentoAreSavedAuthorisedWithdrawnAndDeleted()
        {
            var conta = NovaConta();
            // A random day within about 3000 days of a fixed start, so the single-day listing is
            // less likely to mix in other runs' authorisations.
            var data = new DateTime(2030, 1, 1).AddDays(Sorteio.Next(0, 3000));
            // An authorisation with no items is enough to test saving, listing and the authorised
            // flag.
            var id = servico.SalvaAutorizacaoDePagamento(host.SessionId, new AutorizacaoDePagamentoBO { DataDeReferencia = data, IdContaCorrente = conta.Id, IdEmpresa = conta.IdEmpresa, Itens = new List<AutorizacaoDePagamentoBO.Item>() }).Id;
            Assert.NotEqual(0, id);
            Assert.Equal(data, servico.ConsultaAutorizacaoDePagamento(host.SessionId, id).DataDeReferencia);
            Assert.Contains(servico.ListaAutorizacoesDePagamento(host.SessionId, data, data), a => a.Id == id);
            Assert.NotNull(servico.CarregaArvoreDeAutorizacoesDePagamento(host.SessionId));

            // Authorising and withdrawing both take lists of ids; the flag is read back after each
            // call.
            servico.AutorizaPagamentos(host.SessionId, new List<int> { id });
            Assert.True(servico.ConsultaAutorizacaoDePagamento(host.SessionId, id).PagamentoAutorizado);
            servico.DesautorizaPagamentos(host.SessionId, new List<int> { id });
            Assert.False(servico.ConsultaAutorizacaoDePagamento(host.SessionId, id).PagamentoAutorizado);

            // Deletion also takes a list of ids.
            servico.ExcluiAutorizacoesDePagamento(host.SessionId, new List<int> { id });
            Assert.DoesNotContain(servico.ListaAutorizacoesDePagamento(host.SessionId, data, data), a => a.Id == id);
        }

        [Fact]
        public void ProjecaoDeSaldoSumsTheMovementsDueAndToComeLessTheAuthorisedPayments()
        {
            var conta = NovaConta();
            // an account without any movement due starts from zero
            Assert.Equal(0m, servico.ConsultaProjecaoDeSaldoEmContaCorrente(host.SessionId, DateTime.Today.AddDays(60), conta.Id, 0).ValorDoSaldoAtual);

            // Past movements: an inflow of 1000 and an outflow of 300, giving a current balance of
            // 700.
            NovaMovimentacao(conta, DateTime.Today.AddDays(-10), "ENTRADA", 1000m, true);
            NovaMovimentacao(conta, DateTime.Today.AddDays(-5), "SAIDA", 300m);
            // An outflow 30 days ahead falls inside the 60-day horizon, so it counts as future
            // movement.
            NovaMovimentacao(conta, DateTime.Today.AddDays(30), "SAIDA", 200m);
            // payments authorised after today up to the projection date go out; one dated before today is paid
            // and in the current balance, one dated after the projection date does not count yet
            int idTitulo = NovaContaAPagar(conta.IdEmpresa, NovoFornecedor().Id, 2250m).Id;
            // Authorisations 2 days ago (333), in 20 days (2250) and in 90 days (1000), all
            // against one payable of 2250.
            foreach (var autorizado in new Dictionary<int, decimal> { { -2, 333m }, { 20, 2250m }, { 90, 1000m } })
                servico.SalvaAutorizacaoDePagamento(host.SessionId, new AutorizacaoDePagamentoBO
                {
                    DataDeReferencia = DateTime.Today.AddDays(autorizado.Key), IdContaCorrente = conta.Id, IdEmpresa = conta.IdEmpresa,
                    Itens = new List<AutorizacaoDePagamentoBO.Item> { new AutorizacaoDePagamentoBO.Item { IdContaAPagar = idTitulo, ValorAutorizado = autorizado.Value } }
                });
            var projecao = servico.ConsultaProjecaoDeSaldoEmContaCorrente(host.SessionId, DateTime.Today.AddDays(60), conta.Id, 0);
            // 1000 − 300 = 700; the authorisation from 2 days ago does not change the current
            // balance.
            Assert.Equal(700m, projecao.ValorDoSaldoAtual);
            // Future movement is the −200 outflow plus the −2250 authorisation at 20 days; the one
            // at 90 days lies past the 60-day date and is left out.
            Assert.Equal(-200m - 2250m, projecao.ValorDaMovimentacaoFutura);
        }

        [Fact]
        public void BalancoFinanceiroOfACompanyWithoutEntriesIsBuilt()
        {
            // A company id that no record can have and a one-year period; the balance only has to
            // be built.
            var balanco = servico.ConsultaBalancoFinanceiro(host.SessionId, new FiltroDoBalancoFinanceiroDTO { IdsEmpresas = new List<int> { int.MaxValue }, Periodo = new PeriodoDTO(new DateTime(2026, 1, 1), new DateTime(2026, 12, 31)) });
            Assert.NotNull(balanco);
        }

        [Fact]
        public void ContratosDeMutuoAreSavedListedAndDeleted()
        {
            // Two fresh companies, one lending and one receiving, each with its own current
            // account.
            var cedente = NovaConta();
            var favorecido = NovaConta();
            var contaCedente = host.NovaContaContabil("DEVEDORA");
            var contaFavorecido = host.NovaContaContabil("CREDORA");
            // The contract allows payments from the lender's current account, and that account id
            // is read back from the listing.
            int id = servico.SalvaContratoDeMutuo(host.SessionId, new ContratoDeMutuoDTO
            {
                Ativo = true, Data = new DateTime(2026, 3, 1), IdCedente = cedente.IdEmpresa, IdFavorecido = favorecido.IdEmpresa,
                IdContaContabilCedente = contaCedente.Id, IdContaContabilFavorecido = contaFavorecido.Id, PermitePagamentos = true, IdContaCorrentePagamentos = cedente.Id
            }).Id;
            Assert.NotEqual(0, id);
            // The listing returns a wrapper whose Contratos collection holds the new contract
            // exactly once.
            var contrato = servico.ListaContratosDeMutuo(host.SessionId).Contratos.Single(c => c.Id == id);
            Assert.Equal(favorecido.IdEmpresa, contrato.IdFavorecido);
            Assert.Equal(contaCedente.Id, contrato.IdContaContabilCedente);
            Assert.Equal(cedente.Id, contrato.IdContaCorrentePagamentos);

            servico.ExcluiContratoDeMutuo(host.SessionId, id);
            Assert.DoesNotContain(servico.ListaContratosDeMutuo(host.SessionId).Contratos, c => c.Id == id);
        }

        [Fact]
        public void ContasAPagarVinculadasAContasAReceberOfACompanyWithoutBillsIsBuilt()
        {
            // A company id that no record can have, no client filter, and the same one-year window
            // for issue and due dates.
            var relatorio = servico.EmiteRelatorioDeContasAPagarVinculadasAContasAReceber(host.SessionId, new FiltroDeContasAPagarVinculadasAContasAReceberDTO
            {
                IdsEmpresas = new List<int> { int.MaxValue }, IdsClientes = new List<int>(),
                PeriodoDeEmissao = new PeriodoDTO(new DateTime(2026, 1, 1), new DateTime(2026, 12, 31)), PeriodoDeVencimento = new PeriodoDTO(new DateTime(2026, 1, 1), new DateTime(2026, 12, 31))
            });
            Assert.NotNull(relatorio);
        }

        [Fact]
        public void ContratosDeFinanciamentoAreCreatedWithTheirPayablesListedAndLinked()
        {
            // A company and supplier that no record can have give no financing contracts.
            Assert.Empty(servico.ListaContratosDeFinanciamentoDaEmpresaEFornecedor(host.SessionId, int.MaxValue, int.MaxValue));

            var conta = NovaConta();
            var fornecedor = NovoFornecedor();
            // Both payables carry balanced accounting entries.
            var primeira = NovaContaAPagar(conta.IdEmpresa, fornecedor.Id, 1000m, true);
            var segunda = NovaContaAPagar(conta.IdEmpresa, fornecedor.Id, 2000m, true);
            string numero = Unico("CONTRATO");
            // Creating the contract links only the first payable; the second is linked later to
            // the existing contract.
            servico.CriaContratoDeFinanciamentoEVinculaContasAPagar(host.SessionId, new ContratoDeFinanciamentoDTO
            {
                IdEmpresa = conta.IdEmpresa, IdFornecedor = fornecedor.Id, DataDaContratacao = new DateTime(2026, 1, 10), NumeroDoContrato = numero
            }, new List<int> { primeira.Id });
            // The new company and supplier pair has exactly this one contract.
            var contrato = Assert.Single(servico.ListaContratosDeFinanciamentoDaEmpresaEFornecedor(host.SessionId, conta.IdEmpresa, fornecedor.Id));
            Assert.Equal(numero, contrato.NumeroDoContrato);

            // Linking the second payable to the existing contract must not throw; the test has no
            // check after it.
            servico.VinculaContasAPagarAContratoDeFinanciamento(host.SessionId, new List<int> { segunda.Id }, contrato.Id);
        }
    }
}
