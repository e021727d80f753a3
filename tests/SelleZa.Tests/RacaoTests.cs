/*
 * Drives the feed-mill service (granjas, formulas, orders, batches, loading orders, inventories
 * and feed consumption) through a SOAP client of the host that the shared Host collection fixture
 * starts, with the fixture's session on every call. Each test first calls Parametriza, which
 * writes the RACOES_* system parameters so the service reads ingredient costs and stock at the
 * stock scenario's location. Every row a test makes gets a unique name or a fresh item, and most
 * checks look for the test's own ids in lists with Contains or a filtered Single, so rows left in
 * the database by other tests or runs don't change the outcome. The feed group and the two corn
 * items are kept in static fields, so they are made once per test process and reused by every
 * later test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.vo;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>The feed jobs of IRacaoService, through a WCF client of the running host.</summary>
    [Collection("Host")]
    public class RacaoTests
    {
        /// <summary>
        /// The fixture shared by the whole Host collection: its hosts, port and session live for
        /// the whole test run, not for one test.
        /// </summary>
        private readonly HostFixture host;
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets a fresh
        /// channel from the fixture's factory.
        /// </summary>
        private readonly IRacaoService servico;

        /// <summary>
        /// xUnit passes in the one fixture instance of the Host collection, already started with
        /// its session made.
        /// </summary>
        public RacaoTests(HostFixture host)
        {
            this.host = host;
            // The name must match the service's .svc endpoint path on the host, as the fixture
            // builds the address from it.
            servico = host.Cliente<IRacaoService>("RacaoService");
        }

        /// <summary>
        /// Every service call needs the session id, which is the one the fixture made for user 1
        /// (ADMIN).
        /// </summary>
        private string Sid
        {
            get { return host.SessionId; }
        }

        /// <summary>
        /// Appends the first ten hex digits of a new GUID, upper-cased, so "GRANJA" becomes "GRANJA
        /// " plus ten hex characters, a name that no earlier run is likely to have used.
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();
        }

        /// <summary>
        /// The feed settings of the system parameters, as the feed mill sets them up: ingredient costs are read at the stock
        /// scenario's location and its group holds the ingredients.
        /// </summary>
        private static int idGrupoDeRacoes;
        /// <summary>
        /// Id of the wet corn item, also made once and written to
        /// RACOES_ID_ITEM_DE_ESTOQUE_MILHO_UMIDO on every Parametriza call.
        /// </summary>
        private static int idMilhoUmido;
        /// <summary>
        /// Id of the dry corn item, handled the same way for RACOES_ID_ITEM_DE_ESTOQUE_MILHO_SECO.
        /// </summary>
        private static int idMilhoSeco;

        /// <summary>
        /// Returns the stock scenario after writing every feed parameter to point at it, so each
        /// test can call it first whatever ran before.
        /// </summary>
        private CenarioDeEstoques Parametriza()
        {
            var cenario = CenarioDeEstoques.Do(host);
            // Zero is the default of a static int, so this branch runs only on the first call in
            // the process and the group and corn items are reused afterwards.
            if (idGrupoDeRacoes == 0)
            {
                // The group is saved through the repository outside any session, because the feed
                // service has no call that creates a stock group.
                idGrupoDeRacoes = HostFixture.NoBanco(() =>
                {
                    // The group's ledger accounts come from the scenario, so feed items get a
                    // stock account of their own, apart from the ingredients' group.
                    var grupo = new GrupoDeEstoqueBO { Nome = Unico("RACOES"), Ativo = true, IdContaContabil = cenario.IdContaContrapartida, IdCustoDespesa = cenario.IdContaDeCustos };
                    // The repository save needs an open transaction, and the commit makes the row
                    // visible to the host's own connections before the service reads it.
                    WorkingUnit.StartTransaction();
                    new GrupoDeEstoqueRepository().SalvaGrupo(grupo);
                    WorkingUnit.CommitTransaction();
                    // Read after the commit: the repository has filled in the new group's Id by
                    // then.
                    return grupo.Id;
                });
                // Made after the group, through the scenario, so both corn items are ingredients
                // (Insumo) of the scenario's group, not feed items.
                idMilhoUmido = cenario.NovoItem("SILAGEM DE MILHO UMIDO", TipoDeEstoque.Insumo);
                idMilhoSeco = cenario.NovoItem("MILHO SECO", TipoDeEstoque.Insumo);
            }
            // Runs on every call, not just the first, so the parameters always point at the
            // scenario this call returned.
            HostFixture.NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                // The location whose stock and average costs the service uses for ingredients; the
                // ingredient implantations in the tests go to the same location.
                new ParametroDeSistemaRepository().AtualizaParametro("RACOES_ID_LOCAL_DE_ARMAZENAGEM", cenario.IdLocal, true);
                // The ingredient group decides which items ListaIngredientesDeRacoes offers, which
                // is what the first formula test checks.
                new ParametroDeSistemaRepository().AtualizaParametro("RACOES_ID_GRUPO_DE_ESTOQUE_INGREDIENTES", cenario.IdGrupo, true);
                new ParametroDeSistemaRepository().AtualizaParametro("RACOES_ID_EMPRESA", cenario.Empresa.Id, true);
                new ParametroDeSistemaRepository().AtualizaParametro("RACOES_ID_GRUPO_DE_ESTOQUE_RACOES", idGrupoDeRacoes, true);
                // The wet corn group is set to the same feed group id as the line above.
                new ParametroDeSistemaRepository().AtualizaParametro("RACOES_ID_GRUPO_DE_ESTOQUE_MILHO_UMIDO", idGrupoDeRacoes, true);
                new ParametroDeSistemaRepository().AtualizaParametro("RACOES_ID_ITEM_DE_ESTOQUE_MILHO_UMIDO", idMilhoUmido, true);
                new ParametroDeSistemaRepository().AtualizaParametro("RACOES_ID_ITEM_DE_ESTOQUE_MILHO_SECO", idMilhoSeco, true);
                WorkingUnit.CommitTransaction();
                // NoBanco needs a return value; the zero is discarded.
                return 0;
            });
            return cenario;
        }

        /// <summary>
        /// Saves a farm through the service with user 1 authorised and the scenario's cost centre
        /// attached; the farm's store is the scenario's location unless idLocal names another.
        /// </summary>
        private Granja NovaGranja(CenarioDeEstoques cenario, string nome, int? idLocal = null)
        {
            // The child lists are BindingLists because that is the type the Granja contract
            // declares for them.
            var granja = new Granja
            {
                Nome = Unico(nome), Ativo = true, IdLocalDeArmazenagem = idLocal ?? cenario.IdLocal,
                UsuariosAutorizados = new BindingList<UsuarioEmGranja> { new UsuarioEmGranja { IdUsuario = 1 } },
                CentrosDeCustosAssociados = new BindingList<CentroDeCustoEmGranja> { new CentroDeCustoEmGranja { IdCentroDeCusto = cenario.IdCentroDeCusto } }
            };
            // The returned farm carries the Id the service assigned; callers use it, not the
            // object they built.
            return servico.SalvaGranja(Sid, granja);
        }

        /// <summary>A feed: a stock item of the feed group (its own stock account, apart from the ingredients').</summary>
        private int NovaRacao(string nome)
        {
            // Saved straight through the repository so the item lands in the feed group
            // (idGrupoDeRacoes), which the scenario's NovoItem does not use; Parametriza must have
            // run first or the group id is still zero.
            return HostFixture.NoBanco(() =>
            {
                // A Produto-type item: the feed is the output of a formula, not an ingredient.
                var item = new ItemDeEstoqueBO { Nome = Unico(nome), Ativo = true, IdGrupo = idGrupoDeRacoes, IdUnidade = 1, IdTipo = TipoDeEstoque.Produto.Id, Tipo = TipoDeEstoque.Produto };
                WorkingUnit.StartTransaction();
                new ItemDeEstoqueRepository().SalvaItem(item);
                WorkingUnit.CommitTransaction();
                // Read after the commit, when the repository has set the new item's Id.
                return item.Id;
            });
        }

        /// <summary>A feed with an active formula of one ingredient (500 kg per batch), the ingredient in stock at the feed mill.</summary>
        private FormulaDeRacao NovaRacaoComFormulaAtiva(CenarioDeEstoques cenario)
        {
            // The ingredient is an Insumo of the scenario's group, so the service prices it from
            // the scenario's location.
            int idMilho = cenario.NovoItem("MILHO", TipoDeEstoque.Insumo);
            int idRacao = NovaRacao("RACAO");
            // 1000 kg at a total of 3000 three days back gives the corn an average cost of 3 per
            // kg, which the formula test checks on the saved ingredient.
            host.ImplantaEstoque(idMilho, cenario.IdLocal, DateTime.Today.AddDays(-3), 1000M, 3000M);
            var formula = new FormulaDeRacao { IdProduto = idRacao, DataDaImplantacao = DateTime.Today, IdUsuario = 1, Itens = new BindingList<ItemDeFormulaDeRacao> { new ItemDeFormulaDeRacao { IdProduto = idMilho, Quantidade = 500M } } };
            // The formula must be saved before activation; the activated formula returned here is
            // the product's current one, which batches and ingredient demand rely on.
            return servico.AtivaFormula(Sid, servico.SalvaFormula(Sid, formula));
        }

        /// <summary>
        /// A product id of -1 has no formulas, so the last version number comes back as zero
        /// instead of a fault.
        /// </summary>
        [Fact]
        public void FormulasDeUmProdutoSemFormulaSaoNenhuma()
        {
            Assert.Equal(0, servico.NumeroDaUltimaVersaoDeFormulaDoProduto(Sid, -1));
        }
        /// <summary>
        /// Walks one formula through save, activation, deactivation, a second activation and
        /// deletion.
        /// </summary>
        [Fact]
        public void FormulaDeRacaoSalvaAtivadaDesativadaEExcluida()
        {
            var cenario = Parametriza();
            int idMilho = cenario.NovoItem("MILHO", TipoDeEstoque.Insumo);
            int idRacao = cenario.NovoItem("RACAO CRESCIMENTO", TipoDeEstoque.Produto);
            host.ImplantaEstoque(idMilho, cenario.IdLocal, DateTime.Today.AddDays(-3), 1000M, 3000M);
            // The corn appears as an ingredient because it is in the group and at the location
            // Parametriza set.
            Assert.Contains(servico.ListaIngredientesDeRacoes(Sid), i => i.Id == idMilho);

            var formula = new FormulaDeRacao { IdProduto = idRacao, DataDaImplantacao = DateTime.Today, IdUsuario = 1, Itens = new BindingList<ItemDeFormulaDeRacao> { new ItemDeFormulaDeRacao { IdProduto = idMilho, Quantidade = 500M } } };
            var salva = servico.SalvaFormula(Sid, formula);
            Assert.True(salva.Id > 0);
            // The product had no formula before, so the first one saved is version 1.
            Assert.Equal(1, salva.Versao);
            var ingrediente = Assert.Single(salva.Itens);
            // Unit cost 3 comes from the implantation (3000 / 1000 kg), and the ingredient cost is
            // 500 kg × 3 = 1500.
            Assert.Equal(3M, ingrediente.CustoUnitario);
            Assert.Equal(1500M, ingrediente.CustoDoIngrediente);
            Assert.Equal(1, servico.NumeroDaUltimaVersaoDeFormulaDoProduto(Sid, idRacao));
            // A saved but not activated formula is not current: the lookup faults, and the feed is
            // not listed among the feeds until activation.
            var semFormulaAtiva = Assert.ThrowsAny<FaultException>(() => servico.ConsultaFormulaVigente(Sid, idRacao));
            Assert.Equal("Não há fórmula ativa do produto!", semFormulaAtiva.Message);
            Assert.DoesNotContain(servico.ListaRacoes(Sid), r => r.Id == idRacao);

            // Activation takes the formula as read back from the service and stamps today's date
            // as its activation date.
            var ativa = servico.AtivaFormula(Sid, servico.ConsultaFormula(Sid, salva.Id));
            Assert.Equal(DateTime.Today, ativa.DataDaAtivacao);
            Assert.Equal(salva.Id, servico.ConsultaFormulaVigente(Sid, idRacao).Id);
            Assert.Contains(servico.ListaRacoes(Sid), r => r.Id == idRacao);
            // In ListaFormulas the first flag selects active formulas and the second inactive
            // ones, as this and the next checks show.
            Assert.Contains(servico.ListaFormulas(Sid, true, false), f => f.Id == salva.Id);

            // The inactivation date must be set on the formula before DesativaFormula is called.
            ativa.DataDaInativacao = DateTime.Today;
            servico.DesativaFormula(Sid, ativa);
            Assert.Contains(servico.ListaFormulas(Sid, false, true), f => f.Id == salva.Id);
            Assert.DoesNotContain(servico.ListaFormulas(Sid, true, false), f => f.Id == salva.Id);
            // Activating the deactivated formula again does not reopen it: the service makes a new
            // formula with a new Id and version 2, which becomes the current one.
            var reativada = servico.AtivaFormula(Sid, servico.ConsultaFormula(Sid, salva.Id));
            Assert.NotEqual(salva.Id, reativada.Id);
            Assert.Equal(2, reativada.Versao);
            Assert.Equal(reativada.Id, servico.ConsultaFormulaVigente(Sid, idRacao).Id);

            // Deletes the first version; reading its id afterwards faults with the not-found
            // message, while version 2 is left in place.
            servico.ExcluiFormula(Sid, servico.ConsultaFormula(Sid, salva.Id));
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ConsultaFormula(Sid, salva.Id));
            Assert.Equal("Fórmula não encontrada!", erro.Message);
        }

        /// <summary>
        /// Saves a farm with its user and cost centre, reads it back, deactivates it and deletes
        /// it.
        /// </summary>
        [Fact]
        public void GranjaSalvaComUsuariosECentrosConsultadaEExcluida()
        {
            var cenario = Parametriza();
            var granja = NovaGranja(cenario, "GRANJA");
            Assert.True(granja.Id > 0);
            var consultada = servico.ConsultaGranja(Sid, granja.Id);
            Assert.Equal(granja.Nome, consultada.Nome);
            // The one authorised user and the one cost centre are read back as saved by
            // NovaGranja.
            Assert.Equal(1, Assert.Single(consultada.UsuariosAutorizados).IdUsuario);
            Assert.Equal(cenario.IdCentroDeCusto, Assert.Single(consultada.CentrosDeCustosAssociados).IdCentroDeCusto);
            Assert.Contains(servico.ListaGranjas(Sid, true, false), g => g.Id == granja.Id);
            // The farm's cost centre and store location make them appear in the lists of cost
            // centres and locations tied to farms.
            Assert.Contains(servico.ListaCentrosDeCustosAtivosRelacionadosAGranjas(Sid), c => c.Id == cenario.IdCentroDeCusto);
            Assert.Contains(servico.ListaLocaisDeArmazenagemRelacionadosAGranjas(Sid), l => l.Id == cenario.IdLocal);

            // Saving the read-back farm with Ativo false moves it from the active list to the
            // inactive one of ListaGranjas.
            consultada.Ativo = false;
            servico.SalvaGranja(Sid, consultada);
            Assert.Contains(servico.ListaGranjas(Sid, false, true), g => g.Id == granja.Id);
            Assert.DoesNotContain(servico.ListaGranjas(Sid, true, false), g => g.Id == granja.Id);

            servico.ExcluiGranja(Sid, servico.ConsultaGranja(Sid, granja.Id));
            // With both flags true the list covers active and inactive farms, so absence here
            // shows the farm is gone.
            Assert.DoesNotContain(servico.ListaGranjas(Sid, true, true), g => g.Id == granja.Id);
        }
        /// <summary>
        /// Saves a feed order for a farm, checks its open balance and period listings, then deletes
        /// it.
        /// </summary>
        [Fact]
        public void PedidoDeRacaoDaGranjaSalvoListadoEmAbertoEExcluido()
        {
            var cenario = Parametriza();
            var granja = NovaGranja(cenario, "GRANJA PEDIDOS");
            int idRacao = cenario.NovoItem("RACAO TERMINACAO", TipoDeEstoque.Produto);
            var pedido = new PedidoDeRacao
            {
                DataDeEmissao = DateTime.Today, IdGranja = granja.Id, Observacao = "ENTREGAR CEDO",
                Itens = new BindingList<ItemDePedidoDeRacao> { new ItemDePedidoDeRacao { IdItemDeEstoque = idRacao, IdGranja = granja.Id, Numero = 1, Quantidade = 8000 } }
            };
            // The third argument is passed as "INCLUSÃO" for a new order, as in every order saved
            // in these tests.
            var salvo = servico.SalvaPedido(Sid, pedido, "INCLUSÃO");
            Assert.True(salvo.Id > 0);
            var item = Assert.Single(salvo.Itens);
            Assert.Equal(8000, item.Quantidade);

            Assert.Equal("ENTREGAR CEDO", servico.ConsultaPedido(Sid, salvo.Id).Observacao);
            Assert.Single(servico.ListaItensDoPedido(Sid, salvo.Id));
            // Nothing has been produced for the order, so the whole 8000 ordered is still its
            // balance to produce.
            Assert.Contains(servico.ListaItensDePedidosEmAberto(Sid), i => i.IdPedidoDeRacao == salvo.Id && i.SaldoAProduzir == 8000);
            var doPeriodo = Assert.Single(servico.ListaPedidosDoPeriodo(Sid, 1, DateTime.Today, DateTime.Today), p => p.IdPedidoDeRacao == salvo.Id);
            Assert.Equal(8000, doPeriodo.QuantidadePedida);
            // Only checks that the list comes back; the new order has nothing loaded yet.
            Assert.NotNull(servico.ListaPedidosComSaldoAEmbarcar(Sid));

            servico.ExcluiPedido(Sid, servico.ConsultaPedido(Sid, salvo.Id));
            Assert.DoesNotContain(servico.ListaPedidosDoPeriodo(Sid, 1, DateTime.Today, DateTime.Today), p => p.IdPedidoDeRacao == salvo.Id);
        }
        /// <summary>
        /// Saves the blank inventory of the previous month for a farm with an empty store, then
        /// lists and deletes it.
        /// </summary>
        [Fact]
        public void InventarioDeRacoesDaGranjaSalvoListadoEExcluido()
        {
            var cenario = Parametriza();
            // A farm with a store of its own and nothing in it: the month's count posts no consumption.
            int idLocalDaGranja = cenario.NovoLocal("SILO DA GRANJA");
            var granja = NovaGranja(cenario, "GRANJA INVENTARIO", idLocalDaGranja);
            var mes = DateTime.Today.AddMonths(-1);
            // One blank inventory comes back per farm passed in, for the given year and month.
            var vazio = Assert.Single(servico.ListaInventariosVazios(Sid, new List<Granja> { granja }, mes.Year, mes.Month));
            Assert.Equal(idLocalDaGranja, vazio.IdLocalDeArmazenagem);
            // The year and user are set by the caller, not filled in by ListaInventariosVazios,
            // before the save.
            vazio.IdAnoAgricola = cenario.IdAnoAgricola;
            vazio.IdUsuario = 1;

            var salvo = servico.SalvaInventario(Sid, vazio);
            Assert.True(salvo.Id > 0);
            Assert.Equal(granja.Id, servico.ConsultaInventario(Sid, salvo.Id).IdGranja);
            Assert.Contains(servico.ListaInventarios(Sid, mes.Year, mes.Month), i => i.Id == salvo.Id);
            // The month of the saved inventory shows up in the list of months that have
            // inventories.
            Assert.Contains(servico.ListaMesesDeInventarios(Sid), m => m.Ano == mes.Year && m.Mes == mes.Month);

            servico.ExcluiInventario(Sid, servico.ConsultaInventario(Sid, salvo.Id));
            Assert.DoesNotContain(servico.ListaInventarios(Sid, mes.Year, mes.Month), i => i.Id == salvo.Id);
        }
        /// <summary>
        /// A batch of a feed with an active formula gets the formula's ingredients, which can be
        /// edited; a feed without formula can't have a batch.
        /// </summary>
        [Fact]
        public void BateladaDaDataGeraIngredientesDaFormula()
        {
            var cenario = Parametriza();
            var formula = NovaRacaoComFormulaAtiva(cenario);
            int idMilho = formula.Itens.Single().IdProduto;
            var data = DateTime.Today.AddDays(-2);
            // An empty destination list: the batch is not tied to any order item.
            var batelada = servico.SalvaBatelada(Sid, new BateladaDeRacao { DataDeProducao = data, NumeroDaBatelada = 1, idItemDeEstoque = formula.IdProduto, QuantidadeAProduzir = 1000, Destinos = new List<DestinoDeBatelada>() });
            Assert.True(batelada.Id > 0);
            Assert.Contains(servico.ListaBateladasDaData(Sid, data), b => b.Id == batelada.Id && b.QuantidadeAProduzir == 1000);

            var ingrediente = Assert.Single(servico.ListaIngredientesDeBatelada(Sid, batelada.Id));
            Assert.Equal(idMilho, ingrediente.IdProduto);
            // The 1000 kg batch yields 500 kg of corn; the demand test's 2000 kg order giving 1000
            // kg fits the same 500 kg per 1000 kg of feed.
            Assert.Equal(500M, ingrediente.Quantidade);
            ingrediente.Quantidade = 480M;
            servico.SalvaIngredientesDeBatelada(Sid, new List<IngredienteDeBatelada> { ingrediente });
            // The edited quantity is saved and read back for the same batch.
            Assert.Equal(480M, Assert.Single(servico.ListaIngredientesDeBatelada(Sid, batelada.Id)).Quantidade);

            // A fresh Produto item has never had a formula, so saving a batch of it faults with
            // the same message as the formula lookup.
            var semFormula = new BateladaDeRacao { DataDeProducao = data, NumeroDaBatelada = 2, idItemDeEstoque = cenario.NovoItem("SEM FORMULA", TipoDeEstoque.Produto), QuantidadeAProduzir = 10, Destinos = new List<DestinoDeBatelada>() };
            var erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaBatelada(Sid, semFormula));
            Assert.Equal("Não há fórmula ativa do produto!", erro.Message);

            // Deletion takes the batch as listed by the service, not the one returned by the save.
            servico.ExcluiBatelada(Sid, servico.ListaBateladasDaData(Sid, data).Single(b => b.Id == batelada.Id));
            Assert.DoesNotContain(servico.ListaBateladasDaData(Sid, data), b => b.Id == batelada.Id);
        }
        /// <summary>
        /// A loading order goes from issue to shipment to deletion; then a second order of a bran
        /// item is delivered from stock and its stock exit value is checked.
        /// </summary>
        [Fact]
        public void OrdemDeCarregamentoSalvaEmitidaEmbarcadaEExcluida()
        {
            var cenario = Parametriza();
            var granja = NovaGranja(cenario, "GRANJA CARGAS");
            int idRacao = cenario.NovoItem("RACAO POSTURA", TipoDeEstoque.Produto);
            // The order must exist first, since each loading order item points at an order item
            // and its order.
            var pedido = servico.SalvaPedido(Sid, new PedidoDeRacao
            {
                DataDeEmissao = DateTime.Today, IdGranja = granja.Id,
                Itens = new BindingList<ItemDePedidoDeRacao> { new ItemDePedidoDeRacao { IdItemDeEstoque = idRacao, IdGranja = granja.Id, Numero = 1, Quantidade = 5000 } }
            }, "INCLUSÃO");
            var itemDoPedido = pedido.Itens.Single();
            var ordem = new OrdemDeCarregamentoDeRacao
            {
                IdGranja = granja.Id, DataDeEmissao = DateTime.Today, IdUsuarioDeEmissao = 1,
                Itens = new BindingList<ItemDeOrdemDeCarregamentoDeRacao> { new ItemDeOrdemDeCarregamentoDeRacao { IdItemDePedido = itemDoPedido.Id, IdPedido = pedido.Id, IdItemDeEstoque = idRacao, Quantidade = 3000 } }
            };
            // Orders are saved as a list and come back in the same shape, here with one element.
            var salva = Assert.Single(servico.SalvaOrdensDeCarregamento(Sid, new List<OrdemDeCarregamentoDeRacao> { ordem }));
            Assert.True(salva.Id > 0);
            Assert.Equal(3000, Assert.Single(servico.ConsultaItensDeOrdemDeCarregamento(Sid, salva.Id)).Quantidade);
            // In ListaOrdensDeCarregamento the first flag's list holds the order before shipment
            // and the second flag's after it, as the asserts around RegistraEmbarque show.
            Assert.Contains(servico.ListaOrdensDeCarregamento(Sid, true, false, false, DateTime.Today, DateTime.Today), o => o.Id == salva.Id);
            // A freshly saved order is among those still to issue.
            Assert.Contains(servico.ListaOrdensDeCarregamentoAEmitir(Sid).Ordens, o => o.Id == salva.Id);

            // Unique driver name so the driver list check can't pass on an earlier run's rows.
            string motorista = Unico("MOTORISTA");
            var consultada = servico.ConsultaOrdemDeCarregamento(Sid, salva.Id);
            consultada.DataDeEmbarque = DateTime.Today;
            consultada.IdUsuarioDeEmbarque = 1;
            consultada.NomeDoMotorista = motorista;
            // A random plate of "RAC" and four digits; the check only needs it to appear in the
            // plate list after shipment.
            consultada.PlacaDoVeiculo = "RAC" + new Random().Next(1000, 9999);
            // Shipment is recorded on the order as read back, with date, user, driver and plate
            // set.
            servico.RegistraEmbarque(Sid, consultada);
            Assert.Equal(DateTime.Today, servico.ConsultaOrdemDeCarregamento(Sid, salva.Id).DataDeEmbarque);
            Assert.Contains(servico.ListaOrdensDeCarregamento(Sid, false, true, false, DateTime.Today, DateTime.Today), o => o.Id == salva.Id);
            Assert.DoesNotContain(servico.ListaOrdensDeCarregamento(Sid, true, false, false, DateTime.Today, DateTime.Today), o => o.Id == salva.Id);
            Assert.Contains(motorista, servico.ListaMotoristasQueEntregamRacoes(Sid));
            Assert.Contains(consultada.PlacaDoVeiculo, servico.ListaPlacasDeVeiculosQueEntregamRacoes(Sid));

            servico.ExcluiOrdemDeCarregamento(Sid, servico.ConsultaOrdemDeCarregamento(Sid, salva.Id));
            // Unlike a deleted formula, a deleted loading order reads back as null instead of a
            // fault.
            Assert.Null(servico.ConsultaOrdemDeCarregamento(Sid, salva.Id));

            // delivered from stock with and without lot: on the delivery date the item holds 6000 kg, so 3000 kg go out at the average cost (2)
            int idFarelo = cenario.NovoItem("FARELO", TipoDeEstoque.Produto);
            // Opening balance of the bran: 3000 kg at 3000, five days back at the scenario's
            // location.
            host.ImplantaEstoque(idFarelo, cenario.IdLocal, DateTime.Today.AddDays(-5), 3000M, 3000M);
            // The extra entries are written to the movements table directly, in one committed
            // transaction, because the lot and dates needed are made by no service call.
            HostFixture.NoBancoComTransacao(db =>
            {
                // Single needs the implantation to be the item's only movement at this point; its
                // unit, multiple and volume unit are copied to the new entries.
                var implantado = db.GetTable<MovimentoDeEstoque>().Single(m => m.IdItem == idFarelo);
                // Each entry's average cost is value over quantity, so 3000 kg at 1000 gives one
                // third and 1000 kg at 5000 gives 5.
                Func<DateTime, decimal, decimal, string, MovimentoDeEstoque> entrada = (data, quantidade, valor, lote) => HostFixture.Insere(db, new MovimentoDeEstoque
                {
                    IdItem = idFarelo, IdLocal = cenario.IdLocal, IdUsuario = 1, DataReferencia = data, DataEHora = DateTime.Now, Natureza = "ENTRADA", Historico = "ENTRADA", NumeroDocumento = "E", Quantidade = quantidade, Valor = valor,
                    CustoMedio = valor / quantidade, Origem = "Teste", IdOrigem = 0, IdUnidadeDeMedida = implantado.IdUnidadeDeMedida, Multiplo = implantado.Multiplo, NumeroDeVolumes = 0M, IdUnidadeDeVolume = implantado.IdUnidadeDeVolume, NumeroDoLote = lote
                });
                // Same day as the implantation and with lot L1, so on the delivery date the bran
                // holds 6000 kg, part of it in a lot and part without.
                entrada(DateTime.Today.AddDays(-5), 3000M, 1000M, "L1");
                // Dated yesterday, after the delivery date set below, so it falls outside the
                // stock as of delivery.
                return entrada(DateTime.Today.AddDays(-1), 1000M, 5000M, null);
            });
            // Three new debit accounts, each under a root of its own; their short codes are what
            // the parameters below take.
            var contas = Enumerable.Range(0, 3).Select(i => host.NovaContaContabil("DEVEDORA").CodigoReduzido).ToList();
            int idUnidade = host.NovaUnidadeDeNegocio();
            // The accounts, business unit and accounting year that the delivery reads from the
            // system parameters are set before RegistraEntrega runs.
            HostFixture.NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                new ParametroDeSistemaRepository().AtualizaParametro("RACOES_CONTA_ESTOQUE_GRANJA", contas[0], true);
                new ParametroDeSistemaRepository().AtualizaParametro("RACOES_CONTA_RECEITA_FABRICA", contas[1], true);
                new ParametroDeSistemaRepository().AtualizaParametro("RACOES_CONTA_CMV_FABRICA", contas[2], true);
                new ParametroDeSistemaRepository().AtualizaParametro("RACOES_ID_UNIDADE_DE_NEGOCIO_FABRICA", idUnidade, true);
                new ParametroDeSistemaRepository().AtualizaParametro("ID_ANO_AGRICOLA_ATUAL", cenario.IdAnoAgricola, true);
                WorkingUnit.CommitTransaction();
                return 0;
            });
            // The delivery farm gets a new store location of its own, apart from the mill's
            // location.
            var granjaDeEntrega = NovaGranja(cenario, "GRANJA ENTREGAS", cenario.NovoLocal("GRANJA"));
            var pedidoDeFarelo = servico.SalvaPedido(Sid, new PedidoDeRacao
            {
                DataDeEmissao = DateTime.Today, IdGranja = granjaDeEntrega.Id,
                Itens = new BindingList<ItemDePedidoDeRacao> { new ItemDePedidoDeRacao { IdItemDeEstoque = idFarelo, IdGranja = granjaDeEntrega.Id, Numero = 1, Quantidade = 3000 } }
            }, "INCLUSÃO");
            // One loading order for the whole 3000 kg ordered, read back before the delivery
            // fields are set.
            var entregue = servico.SalvaOrdensDeCarregamento(Sid, new List<OrdemDeCarregamentoDeRacao> { new OrdemDeCarregamentoDeRacao
            {
                IdGranja = granjaDeEntrega.Id, DataDeEmissao = DateTime.Today, IdUsuarioDeEmissao = 1,
                Itens = new BindingList<ItemDeOrdemDeCarregamentoDeRacao> { new ItemDeOrdemDeCarregamentoDeRacao { IdItemDePedido = pedidoDeFarelo.Itens.Single().Id, IdPedido = pedidoDeFarelo.Id, IdItemDeEstoque = idFarelo, Quantidade = 3000 } }
            } }).Single();
            entregue = servico.ConsultaOrdemDeCarregamento(Sid, entregue.Id);
            // Two days back: after both five-day-old movements and before yesterday's entry.
            entregue.DataDeEntrega = DateTime.Today.AddDays(-2);
            entregue.IdUsuarioDeEntrega = 1;
            servico.RegistraEntrega(Sid, entregue, 1);
            // The movements are read by origin name and the order's id; exactly one of them is a
            // SAIDA, the exit from the mill's stock.
            var saida = HostFixture.NoBanco(() => new BusinessObjects.dao.MovimentoDeEstoqueDAO().Lista("OrdemDeCarregamentoDeRacao", entregue.Id)).Single(m => m.Natureza == "SAIDA");
            // The value of the 3000 kg that left, taken from the bran's stock as of the delivery
            // date.
            Assert.Equal(6000M, saida.Valor);
        }
        /// <summary>
        /// A cost centre's feed consumption lowers the feed's stock, shows in the report, and
        /// deleting it restores the stock.
        /// </summary>
        [Fact]
        public void ConsumoDeRacaoDoCentroDeCustoBaixaEstoqueEApareceNoRelatorio()
        {
            var cenario = Parametriza();
            int idRacao = NovaRacao("RACAO INICIAL");
            // The feed starts with 500 kg at the scenario's location, three days back.
            host.ImplantaEstoque(idRacao, cenario.IdLocal, DateTime.Today.AddDays(-3), 500M, 1000M);
            var estoques = host.Cliente<IEstoquesService>("EstoquesService");

            var data = DateTime.Today.AddDays(-1);
            // 200 kg used yesterday at the same location.
            var consumo = new ConsumoDeRacaoBO { IdAnoAgricola = cenario.IdAnoAgricola, IdCentroDeCusto = cenario.IdCentroDeCusto, DataDeReferencia = data, IdItemDeEstoque = idRacao, IdLocalDeArmazenagem = cenario.IdLocal, NumeroDeAnimais = 100, Quantidade = 200 };
            int id = servico.SalvaConsumoDeRacao(Sid, consumo).Id;
            Assert.True(id > 0);
            // 500 − 200 leaves 300 kg on hand after the consumption.
            Assert.Equal(300M, estoques.ConsultaSaldoAtual(Sid, cenario.IdLocal, idRacao, null).Quantidade);
            Assert.Equal(200, servico.ConsultaConsumoDeRacao(Sid, id).Quantidade);
            Assert.Contains(servico.ListaConsumosDeRacoesDoCentroDeCustosEDataDeReferencia(Sid, cenario.IdCentroDeCusto, data), c => c.Id == id);
            var relatorio = servico.ConsultaRelatorioDeConsumoDeRacoes(Sid, data, data);
            // The report for that one day has a group for the scenario's cost centre.
            Assert.Contains(relatorio.Grupos, g => g.IdCentroDeCusto == cenario.IdCentroDeCusto);

            // Deletion takes a list of ids; afterwards the balance is back to 500.
            servico.ExcluiConsumosDeRacoes(Sid, new List<int> { id });
            Assert.Equal(500M, estoques.ConsultaSaldoAtual(Sid, cenario.IdLocal, idRacao, null).Quantidade);
            Assert.DoesNotContain(servico.ListaConsumosDeRacoesDoCentroDeCustosEDataDeReferencia(Sid, cenario.IdCentroDeCusto, data), c => c.Id == id);
        }

        /// <summary>
        /// An open order of a feed with an active formula creates demand for the formula's
        /// ingredient.
        /// </summary>
        [Fact]
        public void DemandaDeIngredientesDosPedidosEmAberto()
        {
            var cenario = Parametriza();
            var formula = NovaRacaoComFormulaAtiva(cenario);
            var granja = NovaGranja(cenario, "GRANJA DEMANDA");
            var data = DateTime.Today.AddDays(-6);
            var pedido = servico.SalvaPedido(Sid, new PedidoDeRacao
            {
                DataDeEmissao = data, IdGranja = granja.Id,
                Itens = new BindingList<ItemDePedidoDeRacao> { new ItemDePedidoDeRacao { IdItemDeEstoque = formula.IdProduto, IdGranja = granja.Id, Numero = 1, Quantidade = 2000 } }
            }, "INCLUSÃO");
            // Filtered to this order, since the day's demand may hold other orders of the shared
            // database.
            var demanda = servico.ListaDemandaDeIngredientesParaRacoes(Sid, data, data).Where(d => d.IdPedido == pedido.Id).ToList();
            var ingrediente = Assert.Single(demanda);
            Assert.Equal(formula.Itens.Single().IdProduto, ingrediente.IdIngrediente);
            Assert.Equal(formula.IdProduto, ingrediente.IdProduto);
            // 2000 kg ordered of a feed needing 500 kg of corn per 1000 kg gives 1000 kg of corn.
            Assert.Equal(1000M, ingrediente.Quantidade);
            // A date far before any data gives an empty list of ingredient consumption, not a
            // fault.
            Assert.Empty(servico.ListaConsumoDeIngredientesdeRacao(Sid, new DateTime(1901, 1, 1), new DateTime(1901, 1, 1)));
        }
        /// <summary>
        /// A batch for an order is produced, moving stock, then reversed, then its destination is
        /// edited.
        /// </summary>
        [Fact]
        public void ProducaoDaBateladaRegistradaEEstornada()
        {
            var cenario = Parametriza();
            HostFixture.NoBanco(() =>
            {
                // The accounting year the feed mill books production in, as the parameter screen sets it when still empty.
                var parametros = new ParametroDeSistemaRepository();
                // The year is written only when the parameter reads as zero, so a year already set
                // is kept.
                if (parametros.ValorDeParametroAsInt("ID_ANO_AGRICOLA_ATUAL") == 0)
                {
                    WorkingUnit.StartTransaction();
                    parametros.AtualizaParametro("ID_ANO_AGRICOLA_ATUAL", cenario.IdAnoAgricola, true);
                    WorkingUnit.CommitTransaction();
                }
                return 0;
            });
            var formula = NovaRacaoComFormulaAtiva(cenario);
            int idMilho = formula.Itens.Single().IdProduto;
            var estoques = host.Cliente<IEstoquesService>("EstoquesService");
            var data = DateTime.Today.AddDays(-1);
            var granja = NovaGranja(cenario, "GRANJA PRODUCAO");
            var pedido = servico.SalvaPedido(Sid, new PedidoDeRacao
            {
                DataDeEmissao = data, IdGranja = granja.Id,
                Itens = new BindingList<ItemDePedidoDeRacao> { new ItemDePedidoDeRacao { IdItemDeEstoque = formula.IdProduto, IdGranja = granja.Id, Numero = 1, Quantidade = 1000 } }
            }, "INCLUSÃO");
            // The whole batch goes to the order's one item.
            var destinos = new List<DestinoDeBatelada> { new DestinoDeBatelada { IdItemDePedido = pedido.Itens.Single().Id, Quantidade = 1000 } };
            var batelada = servico.SalvaBatelada(Sid, new BateladaDeRacao { DataDeProducao = data, NumeroDaBatelada = 1, idItemDeEstoque = formula.IdProduto, QuantidadeAProduzir = 1000, Destinos = destinos });

            // Twenty-one references to the same batch: RegistraProducao rejects the list by its
            // count, over the limit of 20.
            var demais = Enumerable.Range(1, 21).Select(i => batelada).ToList();
            var excesso = Assert.ThrowsAny<FaultException>(() => servico.RegistraProducao(Sid, demais, 1));
            Assert.Equal("São permitidas no máximo 20 bateladas para esta operação!", excesso.Message);

            // The batch is read back from the service before production is registered.
            servico.RegistraProducao(Sid, new List<BateladaDeRacao> { servico.ListaBateladasDaData(Sid, data).Single(b => b.Id == batelada.Id) }, 1);
            Assert.Equal(1000, servico.ListaBateladasDaData(Sid, data).Single(b => b.Id == batelada.Id).QuantidadeProduzida);
            // Producing 1000 kg puts 1000 kg of feed in stock and takes the 500 kg of corn from
            // its 1000 kg, leaving 500.
            Assert.Equal(1000M, estoques.ConsultaSaldoAtual(Sid, cenario.IdLocal, formula.IdProduto, null).Quantidade);
            Assert.Equal(500M, estoques.ConsultaSaldoAtual(Sid, cenario.IdLocal, idMilho, null).Quantidade);
            Assert.Contains(servico.ListaProducaoDeRacoes(Sid, data, data), p => p.IdItemDeEstoque == formula.IdProduto);
            // The ingredient consumption is tied to the order number, with the 500 kg of corn the
            // batch used.
            var consumo = Assert.Single(servico.ListaConsumoDeIngredientesdeRacao(Sid, data, data), c => c.NumeroDoPedido == pedido.Id);
            Assert.Equal(idMilho, consumo.IdIngrediente);
            Assert.Equal(500M, consumo.QuantidadeDeIngredienteUtilizada);

            // The reversal sets the produced quantity back to zero and undoes both stock moves:
            // feed back to 0, corn back to 1000.
            var estornada = servico.EstornaProducao(Sid, servico.ListaBateladasDaData(Sid, data).Single(b => b.Id == batelada.Id), 1);
            Assert.Equal(0, estornada.QuantidadeProduzida);
            Assert.Equal(0M, estoques.ConsultaSaldoAtual(Sid, cenario.IdLocal, formula.IdProduto, null).Quantidade);
            Assert.Equal(1000M, estoques.ConsultaSaldoAtual(Sid, cenario.IdLocal, idMilho, null).Quantidade);

            // After the reversal the batch's destination is cut to 900 and saved through
            // SalvaBateladas, which is read back to confirm.
            var lida = servico.ListaBateladasDaData(Sid, data).Single(b => b.Id == batelada.Id);
            lida.Destinos.Single().Quantidade = 900;
            servico.SalvaBateladas(Sid, new List<BateladaDeRacao> { lida });
            Assert.Equal(900, servico.ListaBateladasDaData(Sid, data).Single(b => b.Id == batelada.Id).Destinos.Single().Quantidade);
        }
    }
}
