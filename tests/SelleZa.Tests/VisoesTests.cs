/*
 * Integration tests that run against the shared host fixture and its database and check values
 * computed by database views, as the services return them. Each test creates its own records
 * through service clients obtained from the host, using unique names from Unico. It writes
 * directly to the database only through HostFixture.NoBanco or NoBancoComTransacao, for data no
 * service call here creates. The constructor obtains the purchase-and-sale scenario for every
 * test, and the tests draw its company, client, supplier, crop year, stock item and numbers from
 * it. A test that changes a system parameter either writes it only when it is empty or puts the
 * old value back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.normalizer;
using Domain.selectable;
using Domain.service;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>Values the database views compute, read through the services that show them.</summary>
    [Collection("Host")]
    public class VisoesTests
    {
        /// <summary>
        /// The fixture is shared by the "Host" collection. xUnit does not run the tests of one
        /// collection in parallel, so the system parameters these tests change are not also being
        /// changed by another test of that collection at the same time.
        /// </summary>
        private readonly HostFixture host;
        /// <summary>
        /// Supplies the company, client, supplier, crop year, stock item and number generator that
        /// the purchase and billing tests rely on.
        /// </summary>
        private readonly CenarioDeComprasEVendas cenario;

        public VisoesTests(HostFixture host)
        {
            this.host = host;
            cenario = CenarioDeComprasEVendas.Do(host);
        }

        /// <summary>
        /// The host's session id, passed as the first argument of every service call in this class.
        /// </summary>
        private string Sid
        {
            get { return host.SessionId; }
        }

        /// <summary>
        /// Appends the first 8 hex characters of a new GUID to the prefix. This keeps names and
        /// document numbers from colliding with records left in the same database by earlier runs.
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// Advance billing (job "Advance-billing balance", ConsultaBalancoDeFaturamentoAntecipado, and the billing queue's
        /// CompensaFaturavel): a service billed in advance is credited to the client in the account of the parameter
        /// CONTA_CONTABIL_FATURAMENTO_ANTECIPADO_CLIENTES; a billable of that client then shows that balance, and offsetting it
        /// debits the account, which the balance and the next billable's balance show.
        /// </summary>
        [Fact]
        public void FaturamentoAntecipadoCreditadoECompensadoPorFaturavel()
        {
            // Each service is reached through a client the host builds from the service's name.
            // The ids used later come back from calls on these clients.
            var contabilidade = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService");
            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            var servicos = host.Cliente<IServicosService>("ServicosService");
            var servicos2 = host.Cliente<IServicosService2>("ServicosService2");

            // Three new accounting accounts: the one the parameter will point to, a bank account
            // for the debit, and a revenue account for the contract item.
            var antecipado = host.NovaContaContabil("CREDORA");
            var banco = host.NovaContaContabil("DEVEDORA");
            var receita = host.NovaContaContabil("CREDORA");
            int idUnidade = contabilidade.SalvaUnidadeDeNegocio(Sid, new UnidadeDeNegocioBO { Nome = Unico("UN") }).Id;
            // NoBanco takes a function and returns its result. The value returned here is not
            // used.
            HostFixture.NoBanco(() =>
            {
                // The current year the offset is booked in, as the parameter screen sets it when still empty.
                var parametros = new ParametroDeSistemaRepository();
                // The parameter is written only when it is unset, so a value already configured in
                // the database is left alone. The write runs in its own transaction, committed
                // before the service calls that follow.
                if (parametros.ValorDeParametroAsInt("ID_ANO_AGRICOLA_ATUAL") == 0)
                {
                    WorkingUnit.StartTransaction();
                    parametros.AtualizaParametro("ID_ANO_AGRICOLA_ATUAL", cenario.IdAnoAgricola, true);
                    WorkingUnit.CommitTransaction();
                }
                return 0;
            });

            // The parameter is pointed at the new account so the advance-billing balance reads
            // only this test's entries. The previous value is kept and put back in the finally
            // block.
            var parametro = administracao.ConsultaParametroDeSistemaPorNome(Sid, "CONTA_CONTABIL_FATURAMENTO_ANTECIPADO_CLIENTES");
            string original = parametro.Valor;
            parametro.Valor = antecipado.CodigoReduzido.ToString();
            administracao.SalvaParametroDeSistema(Sid, parametro);
            try
            {
                // 1000.00 billed in advance to the client: bank debited, the client credited in the advance-billing account
                var lancamento = new LancamentoContabilBO
                {
                    IdEmpresa = cenario.Empresa.Id, IdAnoAgricola = cenario.IdAnoAgricola, DataReferencia = DateTime.Today, Historico = Unico("FATURAMENTO ANTECIPADO"),
                    NumeroDocumento = Unico("FA").Substring(3), Valor = 1000M, Origem = "Manual", Partidas = new BindingList<LancamentoContabilBO.Partida>()
                };
                // Both sides are 1000, matching the entry's Valor. Only the credit carries the
                // client id, and that is what ties the balance row to this client.
                lancamento.Partidas.Add(new LancamentoContabilBO.Partida { IdContaContabil = banco.Id, CodigoReduzidoDaContaContabil = banco.CodigoReduzido, IdUnidadeDeNegocios = idUnidade, ValorDebito = 1000M });
                lancamento.Partidas.Add(new LancamentoContabilBO.Partida { IdContaContabil = antecipado.Id, CodigoReduzidoDaContaContabil = antecipado.CodigoReduzido, IdUnidadeDeNegocios = idUnidade, IdClienteFornecedor = cenario.Cliente.Id, ValorCredito = 1000M });
                contabilidade.SalvaLancamentoContabilBO(Sid, lancamento);

                // Rows with and without a balance are both included, so the client's row comes
                // back whatever its balance. The Single call skips total rows and requires exactly
                // one detail row for the client.
                var filtro = new BalancoDeFaturamentoAntecipado.Filtro { IdsEmpresas = new List<int> { cenario.Empresa.Id }, ConsiderarComSaldo = true, ConsiderarSemSaldo = true };
                var linha = servicos2.ConsultaBalancoDeFaturamentoAntecipado(Sid, filtro).Detalhes.Single(d => !d.IsTotal && d.IdCliente == cenario.Cliente.Id);
                Assert.Equal(1000M, linha.ValorCreditos);
                Assert.Equal(0M, linha.ValorDebitos);
                Assert.Equal(cenario.Cliente.Nome, linha.NomeDoCliente);

                // a timesheet of 450.00 billed to the client (payer) through a contract item whose revenue goes to its own account
                var servico = servicos.SalvaServico(Sid, new Servico { Nome = Unico("HORA TECNICA"), Ativo = true, ValorUnitario = 150M });
                var contrato = new ContratoDeServicos { Ativo = true, NumeroContrato = Unico("CT"), DataContratacao = DateTime.Today, DataInicio = DateTime.Today, DataTermino = DateTime.Today.AddYears(1), IdEmpresa = cenario.Empresa.Id, IdUnidadeDeNegocio = idUnidade, IdCliente = cenario.Cliente.Id, FormaDeCobranca = "Mensal", FormaDeRemuneracao = "Por hora" };
                // The item's payer is the scenario's client itself, so the billable created from
                // the timesheet belongs to the same client that holds the advance credit.
                contrato.Itens.Add(new ContratoDeServicos.Item { IdServico = servico.Id, DescricaoParaNF = "Horas técnicas", FormaDeRemuneracao = "Por hora", ValorTotal = 0M, DiaDeVencimento = 10, IdSacado = cenario.Cliente.Id, IdContaDeReceita = receita.Id, Parcelas = new List<ContratoDeServicos.Parcela>(), ParcelasExcluidas = new List<ContratoDeServicos.Parcela>() });
                // The contract is saved and then queried again so the timesheet can use the id its
                // item received on save.
                contrato = servicos.SalvaContrato(Sid, contrato);
                var folha = servicos2.SalvaFolhaDeServicos(Sid, new FolhaDeServicos
                {
                    DataDeAbertura = DateTime.Today, IdEmpresa = cenario.Empresa.Id, IdCliente = cenario.Cliente.Id, IdItemDeContrato = servicos.ConsultaContrato(Sid, contrato.Id).Itens.Single().Id,
                    Profissional = Unico("PROFISSIONAL"), DescricaoDosServicos = "Horas de consultoria", ValorUnitario = 150M, ValorTotal = 450M, DataDeVencimento = DateTime.Today.AddDays(30),
                    Itens = new BindingList<ItemDeFolhaDeServicos> { new ItemDeFolhaDeServicos { DataDeExecucao = DateTime.Today, DescricaoDosServicos = "Visita", Quantidade = 3M, ValorUnitario = 150M, Valor = 450M } }
                });
                // Saving the timesheet creates a billable with origin "Folha de serviços" and the
                // timesheet's id. It is looked up in the table because the later calls need its
                // id.
                int idFaturavel = HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<FaturavelEntity>().Single(f => f.Origem == "Folha de serviços" && f.IdOrigem == folha.Id).Id);
                // Before the offset, the billable shows the client's whole advance credit of
                // 1000.00.
                Assert.Equal(1000M, servicos2.ListaFaturaveisIdentificados(Sid, new[] { idFaturavel }).Single().SaldoFaturamentoAntecipado);

                // Offsets the billable against the client's advance credit.
                servicos2.CompensaFaturavel(Sid, idFaturavel);

                // After the offset, the billable is in situation "Compensado" with its total of
                // 450.00 unchanged. The remaining advance is 1000.00 - 450.00 = 550.00, and the
                // balance report shows the 450.00 debit beside the unchanged 1000.00 credit.
                var compensado = servicos2.ListaFaturaveisIdentificados(Sid, new[] { idFaturavel }).Single();
                Assert.Equal("Compensado", compensado.Situacao);
                Assert.Equal(450M, compensado.ValorTotal);
                Assert.Equal(550M, compensado.SaldoFaturamentoAntecipado);
                linha = servicos2.ConsultaBalancoDeFaturamentoAntecipado(Sid, filtro).Detalhes.Single(d => !d.IsTotal && d.IdCliente == cenario.Cliente.Id);
                Assert.Equal(1000M, linha.ValorCreditos);
                Assert.Equal(450M, linha.ValorDebitos);
            }
            finally
            {
                // The parameter is loaded again by id so the save writes over the record as it
                // stands now. Being in finally, the restore runs even when an assertion above
                // fails.
                var atual = administracao.ConsultaParametroDeSistema(Sid, parametro.Id);
                atual.Valor = original;
                administracao.SalvaParametroDeSistema(Sid, atual);
            }
        }

        /// <summary>
        /// Feed orders (job "Feed orders", ListaItensDoPedido / ListaItensDePedidosEmAberto): an item's scheduled quantity is what
        /// the production batches assign to it (DestinoDeBatelada), so the item stays open to schedule until batches cover it.
        /// </summary>
        [Fact]
        public void QuantidadeProgramadaDoPedidoDeRacaoVemDasBateladas()
        {
            var racao = host.Cliente<IRacaoService>("RacaoService");
            var estoques = CenarioDeEstoques.Do(host);
            // Both checks sit inside one transaction, so whichever parameters are unset are
            // written and committed together. A parameter that is already set is not overwritten.
            HostFixture.NoBanco(() =>
            {
                // The feed mill's store and company, as the parameter screen sets them when still empty.
                var parametros = new ParametroDeSistemaRepository();
                WorkingUnit.StartTransaction();
                if (parametros.ValorDeParametroAsInt("RACOES_ID_LOCAL_DE_ARMAZENAGEM") == 0)
                    parametros.AtualizaParametro("RACOES_ID_LOCAL_DE_ARMAZENAGEM", estoques.IdLocal, true);
                if (parametros.ValorDeParametroAsInt("RACOES_ID_EMPRESA") == 0)
                    parametros.AtualizaParametro("RACOES_ID_EMPRESA", estoques.Empresa.Id, true);
                WorkingUnit.CommitTransaction();
                return 0;
            });
            // An input item and the feed product made from it. The formula is saved and then
            // activated with the value SalvaFormula returns.
            int idIngrediente = estoques.NovoItem("MILHO", Domain.vo.TipoDeEstoque.Insumo);
            int idRacao = estoques.NovoItem("RACAO", Domain.vo.TipoDeEstoque.Produto);
            var formula = new FormulaDeRacao { IdProduto = idRacao, DataDaImplantacao = DateTime.Today, IdUsuario = 1, Itens = new BindingList<ItemDeFormulaDeRacao> { new ItemDeFormulaDeRacao { IdProduto = idIngrediente, Quantidade = 500M } } };
            racao.AtivaFormula(Sid, racao.SalvaFormula(Sid, formula));
            // The farm ties the order to the scenario's storage location, to user 1 and to the
            // scenario's cost centre.
            var granja = racao.SalvaGranja(Sid, new Granja
            {
                Nome = Unico("GRANJA"), Ativo = true, IdLocalDeArmazenagem = estoques.IdLocal,
                UsuariosAutorizados = new BindingList<UsuarioEmGranja> { new UsuarioEmGranja { IdUsuario = 1 } },
                CentrosDeCustosAssociados = new BindingList<CentroDeCustoEmGranja> { new CentroDeCustoEmGranja { IdCentroDeCusto = estoques.IdCentroDeCusto } }
            });
            var pedido = racao.SalvaPedido(Sid, new PedidoDeRacao
            {
                DataDeEmissao = DateTime.Today, IdGranja = granja.Id,
                Itens = new BindingList<ItemDePedidoDeRacao> { new ItemDePedidoDeRacao { IdItemDeEstoque = idRacao, IdGranja = granja.Id, Numero = 1, Quantidade = 1000 } }
            }, "INCLUSÃO");
            // The saved order carries its item's id, which the batches use as their destination.
            int idItem = pedido.Itens.Single().Id;

            // The first batch sends 600 to the item, so 600 is scheduled and 1000 - 600 = 400
            // remains to produce. The item still appears among the open items with that 400.
            racao.SalvaBatelada(Sid, new BateladaDeRacao { DataDeProducao = DateTime.Today, NumeroDaBatelada = 1, idItemDeEstoque = idRacao, QuantidadeAProduzir = 600, Destinos = new List<DestinoDeBatelada> { new DestinoDeBatelada { IdItemDePedido = idItem, Quantidade = 600 } } });
            var item = racao.ListaItensDoPedido(Sid, pedido.Id).Single();
            Assert.Equal(600, item.QuantidadeProgramada);
            Assert.Equal(400, item.SaldoAProduzir);
            Assert.Contains(racao.ListaItensDePedidosEmAberto(Sid), i => i.Id == idItem && i.SaldoAProduzir == 400);

            // The second batch of 400 covers what remained, bringing the scheduled quantity to
            // 1000 and taking the item off the open list.
            racao.SalvaBatelada(Sid, new BateladaDeRacao { DataDeProducao = DateTime.Today, NumeroDaBatelada = 2, idItemDeEstoque = idRacao, QuantidadeAProduzir = 400, Destinos = new List<DestinoDeBatelada> { new DestinoDeBatelada { IdItemDePedido = idItem, Quantidade = 400 } } });
            Assert.Equal(1000, racao.ListaItensDoPedido(Sid, pedido.Id).Single().QuantidadeProgramada);
            Assert.DoesNotContain(racao.ListaItensDePedidosEmAberto(Sid), i => i.Id == idItem);
        }

        /// <summary>
        /// Payables tied to receivables (job "Payables tied to receivables report", EmiteRelatorioDeContasAPagarVinculadasAContasAReceber):
        /// a supplier invoice bought on a purchase order for a client's service order (the order's client and number) is put in
        /// payables; its payable shows that client and order and how much of the service order's billables is in each situation.
        /// </summary>
        [Fact]
        public void ContaAPagarDaCompraParaOrdemDeServicoMostraOsFaturaveisDoCliente()
        {
            var compras = host.Cliente<IComprasService>("ComprasService");
            var financeiro = host.Cliente<IFinanceiroService3>("FinanceiroService3");
            // This number serves as the service order number. It links the purchase order, through
            // NumeroDoPedido, to the billables, through IdOrigem, and the report matches on it.
            int numeroDaOS = cenario.NovoNumero();

            // the purchase order for the client's service order, through the order form
            var formulario = compras.CarregaFormularioDeOrdemDeCompra(Sid, 0).OrdemDeCompra;
            // The form for a new order is loaded with id 0 and then filled in. Its client and
            // order number are what tie the payable to the client's service order.
            formulario.IdEmpresa = cenario.Empresa.Id;
            formulario.IdFornecedor = cenario.Fornecedor.Id;
            formulario.IdCliente = cenario.Cliente.Id;
            formulario.NumeroDoPedido = numeroDaOS.ToString();
            formulario.Data = DateTime.Today;
            formulario.Titulo = Unico("OS");
            formulario.IdMoeda = 1;
            formulario.Total = 100M;
            formulario.Aprovar = true;
            formulario.Itens = new List<EditaOrdemDeCompraDTO.ItemDeOrdemDeCompraDTO>
            {
                new EditaOrdemDeCompraDTO.ItemDeOrdemDeCompraDTO
                {
                    // One item of 10 units at 10.00, 100.00 in all, matching the order total and
                    // its single instalment.
                    IdItemDeEstoque = cenario.IdItem, NomeDoItem = "INSUMO", Quantidade = 10M, IdUnidadeDeMedida = 2, PrecoUnitario = 10M,
                    ValorBruto = 100M, ValorDaCompra = 100M, Prioridade = "Normal", Destino = "Estoque",
                    State = Domain.type.State.NEW, ItensDeRequisicoes = new List<ItemDeRequisicaoDeCompra>()
                }
            };
            formulario.Parcelas = new List<EditaOrdemDeCompraDTO.ParcelaDTO> { new EditaOrdemDeCompraDTO.ParcelaDTO { NumeroParcela = 1, DataVencimento = DateTime.Today.AddDays(30), Valor = 100M } };
            var ordem = compras.SalvaFormularioDeOrdemDeCompra(Sid, formulario);
            // The order item's id is read back so the supplier invoice item can be linked to it.
            int idItemDaOrdem = compras.ListaItensDaOrdemDeCompra(Sid, ordem.IdOrdem).Single().Id;

            // the service order's billables as the DORNEVO reading makes them (origin "Ordem de serviço", IdOrigem = the order number)
            HostFixture.NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                // Two billables for the same service order in different situations, 300.00 and
                // 120.00. The report shows them in separate columns, which the assertions at the
                // end check.
                foreach (var parte in new[] { new { Valor = 300M, Situacao = "Faturamento autorizado" }, new { Valor = 120M, Situacao = "Aguardando encaminhamento" } })
                    new FaturavelRepository().SalvaFaturavel(new Faturavel
                    {
                        IdEmpresa = cenario.Empresa.Id, IdCliente = cenario.Cliente.Id, IdSacado = cenario.Cliente.Id, Origem = "Ordem de serviço", IdOrigem = numeroDaOS,
                        Descricao = "OS " + numeroDaOS, Quantidade = 1M, ValorUnitario = parte.Valor, ValorTotal = parte.Valor, DataDeVencimento = DateTime.Today.AddDays(10), Situacao = parte.Situacao
                    });
                WorkingUnit.CommitTransaction();
                return 0;
            });

            // the supplier invoice of that order, put in payables
            var unidades = HostFixture.NoBanco(() => new UnidadeDeMedidaRepository().ListaUnidades());
            // The sample NF-e is read and then given this scenario's company and supplier, a fresh
            // number and an access key built from it, so it does not clash with invoices other
            // tests save.
            var nota = ComprasTests.LeNFe(() => new XmlDomainSerializer().DesserializaNotaFiscalDeFornecedor(ComprasTests.Dado("nfeProc_v4.00.xml"), new List<ItemDeEstoqueBO>(), unidades));
            int numero = cenario.NovoNumero();
            nota.Empresa = cenario.Empresa;
            nota.IdEmpresa = cenario.Empresa.Id;
            nota.IdFornecedor = cenario.Fornecedor.Id;
            nota.NumeroNotaFiscal = numero;
            nota.ChaveDeAcesso = ComprasTests.ChaveUnica(numero);
            nota.LancamentoContabil = new LancamentoContabilBO();
            // Item 2 is removed before item 1 so the second removal's index is not shifted by the
            // first. This leaves only the first item, which is linked to the order item and to the
            // scenario's stock item.
            nota.Itens.RemoveAt(2);
            nota.Itens.RemoveAt(1);
            nota.Itens[0].IdItemDeOrdemDeCompra = idItemDaOrdem;
            nota.Itens[0].ItemDeEstoque = new ItemDeEstoqueBO { Id = cenario.IdItem, Nome = "INSUMO" };
            compras.SalvaNotaFiscalDeFornecedor(Sid, nota);
            // The invoice is loaded again by its key after saving, and the stored record, not the
            // object built here, is what goes into payables.
            nota = compras.ConsultaNotaFiscalDeFornecedorPelaChaveOuNumero(Sid, nota.ChaveDeAcesso, 0, 0, null);
            // One instalment of 100.00 due in 30 days, issued today for the scenario's company and
            // supplier.
            compras.LancaNotasFiscaisDeFornecedoresEmContasAPagar(Sid, new List<NotaFiscalDeFornecedorBO> { nota }, new LancamentoDeContasAPagarDTO
            {
                DataEmissao = DateTime.Today, Origem = "NotaFiscalDeFornecedor", IdAnoAgricola = cenario.IdAnoAgricola, IdEmpresa = cenario.Empresa.Id, IdFornecedor = cenario.Fornecedor.Id,
                ValorTotal = 100M, NumeroDocumento = numero.ToString(), NumeroDeParcelas = 1, IdMoeda = 1,
                Parcelas = new BindingList<LancamentoDeContasAPagarDTO.Parcela> { new LancamentoDeContasAPagarDTO.Parcela { Numero = 1, ValorPrincipal = 100M, DataVencimento = DateTime.Today.AddDays(30) } }
            });

            // The issue period runs one day either side of today, and the 60-day due period covers
            // the instalment due in 30 days.
            var relatorio = financeiro.EmiteRelatorioDeContasAPagarVinculadasAContasAReceber(Sid, new FiltroDeContasAPagarVinculadasAContasAReceberDTO
            {
                IdsEmpresas = new List<int> { cenario.Empresa.Id }, IdsClientes = new List<int> { cenario.Cliente.Id },
                PeriodoDeEmissao = new PeriodoDTO(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)), PeriodoDeVencimento = new PeriodoDTO(DateTime.Today, DateTime.Today.AddDays(60))
            });
            relatorio.Denormalize();
            // The payable is found through the purchase order's number, which is the service order
            // number. Its 100.00 principal sits beside the 300.00 and 120.00 billables, and 0
            // billed because neither billable is in a billed situation.
            var conta = Assert.Single(relatorio.Itens, i => i.NumeroDoPedido == numeroDaOS.ToString());
            Assert.Equal(cenario.Cliente.Id, conta.IdCliente);
            Assert.Equal(cenario.Cliente.Nome, conta.NomeDoCliente);
            Assert.Equal(cenario.Fornecedor.Nome, conta.NomeDoFornecedor);
            Assert.Equal(100M, conta.ValorPrincipal);
            Assert.Equal(300M, conta.ValorFaturamentoAutorizado);
            Assert.Equal(120M, conta.ValorAguardandoEncaminhamento);
            Assert.Equal(0M, conta.ValorFaturado);
        }

        /// <summary>A 10 ha planting of the crop year of the stock scenario, on a farm, field and crop of its own.</summary>
        private static Lavoura NovaLavoura(CenarioDeEstoques estoques, int idUnidade, string safra)
        {
            // Inserts the farm, plot, crop and planting in one transaction, each row using the id
            // of the one inserted before it, and returns the planting. The planting takes the
            // caller's safra, which is how the usage report later finds it.
            return HostFixture.NoBancoComTransacao(db =>
            {
                var fazenda = HostFixture.Insere(db, new Fazenda { IdEmpresa = estoques.Empresa.Id, Nome = Unico("FAZENDA"), IdUnidadeDeNegocio = idUnidade, Ativa = 1 });
                var talhao = HostFixture.Insere(db, new Talhao { IdAnoAgricola = estoques.IdAnoAgricola, IdFazenda = fazenda.Id, Codigo = "T1", Nome = Unico("TALHAO"), AreaUtil = 10M });
                var cultura = HostFixture.Insere(db, new Cultura { Nome = Unico("SOJA"), Ativo = true, IdUnidadeDeMedida = 1 });
                return HostFixture.Insere(db, new Lavoura { IdAnoAgricola = estoques.IdAnoAgricola, Safra = safra, IdFazenda = fazenda.Id, IdTalhao = talhao.Id, IdCultura = cultura.Id, IdCentroDeCusto = estoques.IdCentroDeCusto, Area = 10M, IdEmpresa = estoques.Empresa.Id });
            });
        }

        /// <summary>
        /// Input usage per plot (job "Input usage reports", MontaRelatorioDeUtilizacaoDeInsumosPorTalhao): an input applied
        /// through an application sheet is valued at the stock withdrawal of its application (view_aplicacaoDeInsumos).
        /// </summary>
        [Fact]
        public void InsumoDaFichaDeAplicacaoValeASuaBaixaDeEstoque()
        {
            var estoques = CenarioDeEstoques.Do(host);
            int idUnidade = host.NovaUnidadeDeNegocio();
            string safra = Unico("SAFRA");
            // Each test uses a unique safra, so the report lists only this test's planting.
            var lavoura = NovaLavoura(estoques, idUnidade, safra);
            // 10 kg of adjuvant at 5.00 and 100 L of herbicide at 10.00 in stock, applied in that order: the herbicide's
            // application has an Id other than the sheet's
            var ficha = new FichaDeAplicacaoDeInsumos { IdAnoAgricola = estoques.IdAnoAgricola, IdFazenda = lavoura.IdFazenda, IdLocalDeArmazenagem = estoques.IdLocal, DataDaAplicacao = DateTime.Today };
            // The adjuvant comes first, so the herbicide's application is the second row of the
            // sheet. Each quantity is dose times the 10 ha: 2.5 x 10 = 25 L of herbicide and 0.4 x
            // 10 = 4 kg of adjuvant.
            foreach (var insumo in new[] { new { Nome = "ADJUVANTE", Estoque = 10M, Valor = 50M, Dose = 0.4M }, new { Nome = "HERBICIDA", Estoque = 100M, Valor = 1000M, Dose = 2.5M } })
            {
                int idItem = estoques.NovoItem(insumo.Nome, Domain.vo.TipoDeEstoque.Insumo);
                // Stock is entered the day before so it is already on hand when applied today.
                // 1000.00 for 100 L values the herbicide at 10.00 a litre.
                host.ImplantaEstoque(idItem, estoques.IdLocal, DateTime.Today.AddDays(-1), insumo.Estoque, insumo.Valor);
                ficha.Aplicacoes.Add(new FichaDeAplicacaoDeInsumos.Aplicacao
                {
                    IdItemDeEstoque = idItem, IdLavoura = lavoura.Id, Area = 10M, Dose = insumo.Dose, QuantidadeTotal = insumo.Dose * 10M, IdUnidadeDeMedida = 1, IdEmpresa = estoques.Empresa.Id,
                    IdContaContabilEstoque = estoques.IdContaContabil, IdContaContabilCusto = estoques.IdContaDeCustos, IdCentroDeCusto = estoques.IdCentroDeCusto, IdUnidadeDeNegocio = idUnidade
                });
            }
            var controle = host.Cliente<IControleAgricolaService>("ControleAgricolaService");
            controle.SalvaFichaDeAplicacaoDeInsumos(Sid, ficha);

            // 25 L of herbicide applied: 250.00 taken out of stock
            var herbicida = Assert.Single(controle.MontaRelatorioDeUtilizacaoDeInsumosPorTalhao(Sid, estoques.IdAnoAgricola, safra), u => u.IdItemDeEstoque == ficha.Aplicacoes[1].IdItemDeEstoque);
            Assert.Equal(25M, herbicida.QuantidadeUtilizada);
            Assert.Equal(250M, herbicida.ValorUtilizado);
        }

        /// <summary>
        /// Input usage per plot (MontaRelatorioDeUtilizacaoDeInsumosPorTalhao): an input of a work order carried out is valued at
        /// what the order's material requisition withdrew it for (view_aplicacaoDeInsumos).
        /// </summary>
        [Fact]
        public void InsumoDaOrdemDeServicoValeASuaRetiradaPelaRequisicao()
        {
            var estoques = CenarioDeEstoques.Do(host);
            string safra = Unico("SAFRA");
            var lavoura = NovaLavoura(estoques, host.NovaUnidadeDeNegocio(), safra);
            int idItem = estoques.NovoItem("GLIFOSATO", Domain.vo.TipoDeEstoque.Insumo);
            // 100 L for 2000.00 puts the glyphosate at 20.00 a litre in stock.
            host.ImplantaEstoque(idItem, estoques.IdLocal, DateTime.Today.AddDays(-1), 100M, 2000M);
            var estoquesService = host.Cliente<IEstoquesService>("EstoquesService");
            // The operator and the agricultural operation are inserted in the same transaction
            // that builds the order, and their new ids go into it.
            var ordem = HostFixture.NoBancoComTransacao(db => new OrdemDeServicoBO
            {
                IdAnoAgricola = estoques.IdAnoAgricola, DataDeEmissao = DateTime.Today, DataExecucaoInicial = DateTime.Today, DataExecucaoFinal = DateTime.Today, IdFazenda = lavoura.IdFazenda, IdCultura = lavoura.IdCultura,
                IdOperador = HostFixture.Insere(db, new Operador { Nome = Unico("OPERADOR"), Ativo = true }).Id, IdOperacaoAgricola = HostFixture.Insere(db, new OperacaoAgricola { Nome = Unico("PULVERIZACAO"), IdUnidadeDeMedida = 1, Ativa = true }).Id,
                Situacao = "Em Aberto", QuantidadeDeLavouras = 1, AreaTotal = 10M,
                Lavouras = new List<OrdemDeServicoBO.Lavoura> { new OrdemDeServicoBO.Lavoura { IdLavoura = lavoura.Id, Sequencia = 1, Area = 10M } },
                Insumos = new List<OrdemDeServicoBO.Insumo> { new OrdemDeServicoBO.Insumo { IdItemDeEstoque = idItem, Dose = 2.5M, QuantidadeTotal = 25M } }
            });
            var controle = host.Cliente<IControleAgricolaService>("ControleAgricolaService");
            int idOrdem = controle.SalvaOrdemDeServicoBO(Sid, ordem).Id;
            // The requisition for the 25 L is tied to the work order through Ordens and its
            // origin. It is saved, approved and then withdrawn, in that order, and the withdrawal
            // debits the scenario's cost account.
            var requisicao = estoques.NovaRequisicao(idItem, 25M, Unico("OPERADOR"));
            requisicao.Origem = "Ordem de Serviço";
            requisicao.Ordens.Add(new RequisicaoDeMaterialBO.Ordem { IdOrdemDeServico = idOrdem });
            int idRequisicao = estoquesService.SalvaRequisicaoDeMaterial(Sid, requisicao).Id;
            estoquesService.AprovaRequisicaoDeMaterial(Sid, idRequisicao);
            estoquesService.SalvaRetiradaDeEstoque(Sid, new RetiradaDeMaterialBO
            {
                Data = DateTime.Today, IdLocalDeArmazenagem = estoques.IdLocal, IdRequisicaoDeMaterial = idRequisicao,
                Movimentos = new List<RetiradaDeMaterialBO.Movimento> { new RetiradaDeMaterialBO.Movimento { IdItem = idItem, Quantidade = 25M, IdContaDebito = estoques.IdContaDeCustos, DataEHora = DateTime.Now } }
            });
            // The order is closed after the withdrawal, with today as the date it was carried out.
            controle.EncerraOrdemDeServico(Sid, new EncerramentoDeOrdemDeServicoDTO { IdOrdem = idOrdem, DataRealizacao = DateTime.Today, HorasTrabalhadas = 2M });

            // 2.5 L/ha on 10 ha, withdrawn at 20.00 a litre
            var glifosato = Assert.Single(controle.MontaRelatorioDeUtilizacaoDeInsumosPorTalhao(Sid, estoques.IdAnoAgricola, safra), u => u.IdItemDeEstoque == idItem);
            // 25 L withdrawn at 20.00 a litre gives the 500.00 asserted.
            Assert.Equal(25M, glifosato.QuantidadeUtilizada);
            Assert.Equal(500M, glifosato.ValorUtilizado);
        }

        /// <summary>
        /// Paying a bill (job "Pay bills", SalvaPagamentoDeTitulo) settles what the bill's entry credited to the supplier
        /// (view_provisaoContabilDeContaAPagar): the supplier's ledger (job "Partner ledger", ConsultaRazaoClienteFornecedor)
        /// shows the supplier's account debited by the payment as much as the bill credited it.
        /// </summary>
        [Fact]
        public void PagamentoDeTituloDebitaOFornecedorNoSeuRazao()
        {
            var financeiro = host.Cliente<IFinanceiroService>("FinanceiroService");
            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            // The payment's history text comes from this parameter. A template is written only
            // when it is empty, so a configured text is kept.
            var historico = administracao.ConsultaParametroDeSistemaPorNome(Sid, "HISTORICO_PAGAMENTOS_DE_TITULOS");
            if (string.IsNullOrEmpty(historico.Valor))
            {
                historico.Valor = "PAGTO [NomeDoFornecedor] [NumeroDocumento][NumeroParcela] [DataVencimento]";
                administracao.SalvaParametroDeSistema(Sid, historico);
            }
            // The current account gets an accounting account of its own before it is saved and
            // used as the paying account.
            var contaCorrente = host.NovaContaCorrente(cenario.Empresa.Id);
            contaCorrente.IdContaContabil = host.NovaContaContabil("DEVEDORA").Id;
            contaCorrente = financeiro.SalvaContaCorrente(Sid, contaCorrente);
            // A fresh supplier account lets this test's ledger lines be picked out by account id.
            var contaDoFornecedor = host.NovaContaContabil("CREDORA");

            // a bill of 150.00: the expense debited, the supplier credited in its account
            var titulo = financeiro.SalvaContaAPagar(Sid, new ContaAPagar
            {
                IdAnoAgricola = cenario.IdAnoAgricola, IdEmpresa = cenario.Empresa.Id, IdFornecedor = cenario.Fornecedor.Id, IdMoeda = 1, Tipo = "Titulo", NumeroDocumento = Guid.NewGuid().ToString("N").Substring(0, 8),
                NumeroParcela = "1", DataEmissao = DateTime.Today, DataVencimento = DateTime.Today.AddDays(10), DataFluxoDeCaixa = DateTime.Today.AddDays(10), Valor = 150M, ValorPrincipal = 150M, Origem = "Contas a pagar",
                LancamentoContabil = new LancamentoContabilBO
                {
                    IdAnoAgricola = cenario.IdAnoAgricola, IdEmpresa = cenario.Empresa.Id, DataReferencia = DateTime.Today, Historico = "COMPRA", Origem = "ContasAPagar", Valor = 150M,
                    Partidas = new BindingList<LancamentoContabilBO.Partida>
                    {
                        new LancamentoContabilBO.Partida { IdContaContabil = host.NovaContaContabil("DEVEDORA").Id, ValorDebito = 150M },
                        new LancamentoContabilBO.Partida { IdContaContabil = contaDoFornecedor.Id, ValorCredito = 150M, IdClienteFornecedor = cenario.Fornecedor.Id }
                    }
                }
            });
            // Pays the bill's full 150.00 principal, passing the bill as loaded again through
            // ConsultaContaAPagar. Every Classificacao field is an empty object, and the payees
            // and origins lists are empty.
            financeiro.SalvaPagamentoDeTitulo(Sid, new PagamentoDeTitulosBO
            {
                DataDePagamento = DateTime.Today, IdContaSacada = contaCorrente.Id, IdEmpresa = cenario.Empresa.Id, IdEmpresaPagadora = cenario.Empresa.Id, FormaDePagamento = "DINHEIRO",
                Pagamentos = new BindingList<PagamentoDeTitulosBO.Pagamento>
                {
                    new PagamentoDeTitulosBO.Pagamento { IdAnoAgricola = titulo.IdAnoAgricola, IdContaAPagar = titulo.Id, DataVencimento = titulo.DataVencimento, NumeroDocumento = titulo.NumeroDocumento, ValorPrincipal = 150M, IdFornecedor = titulo.IdFornecedor, NumeroParcela = "1" }
                },
                TitulosPagos = new List<ContaAPagar> { financeiro.ConsultaContaAPagar(Sid, titulo.Id) }, Favorecidos = new List<PagamentoDeTitulosBO.Favorecido>(), Origens = new List<OrigemDeContaAPagarDTO>(),
                ClassificacaoDesconto = new PagamentoDeTitulosBO.ClassificacaoContabil(), ClassificacaoMulta = new PagamentoDeTitulosBO.ClassificacaoContabil(), ClassificacaoJuros = new PagamentoDeTitulosBO.ClassificacaoContabil(),
                ClassificacaoOutrosAcrescimos = new PagamentoDeTitulosBO.ClassificacaoContabil(), ClassificacaoVariacaoCambial = new PagamentoDeTitulosBO.ClassificacaoContabil()
            });

            // The ledger is filtered to the scenario's supplier and company, with forecasts,
            // advances and other accounts included.
            var razao = host.Cliente<IFinanceiroService2>("FinanceiroService2").ConsultaRazaoClienteFornecedor(Sid, new FiltroDoRazaoDeClienteFornecedor
            {
                IdClienteFornecedor = cenario.Fornecedor.Id, Empresas = new SelectableList { new SelectableItem(true, cenario.Empresa.Id, cenario.Empresa.Nome, null) },
                IncluirPrevisoes = true, IncluirAdiantamentos = true, IncluirOutrasContas = true
            });
            // Only lines on this test's supplier account are counted, with a null amount read as
            // 0. The bill's credit and the payment's debit must each add up to 150.00.
            var naContaDoFornecedor = razao.Details.Where(d => d.IdContaContabil == contaDoFornecedor.Id).ToList();
            Assert.Equal(150M, naContaDoFornecedor.Sum(d => d.ValorCredito ?? 0));
            Assert.Equal(150M, naContaDoFornecedor.Sum(d => d.ValorDebito ?? 0));
        }

        /// <summary>
        /// Purchase-order items (job "Purchase reports", ListaItensDeOrdemDeCompra) show the name of their order's
        /// extra-accounting classification (view_itemDeOrdemDeCompra).
        /// </summary>
        [Fact]
        public void ItemDeOrdemDeCompraMostraAClassificacaoExtraContabilDaOrdem()
        {
            var compras = host.Cliente<IComprasService>("ComprasService");
            // A new classification with a unique name, set on a new order saved in the Nova
            // situation.
            var classificacao = compras.SalvaClassificacaoExtraContabil(Sid, new ClassificacaoExtraContabil { Nome = Unico("CLASSIFICACAO") });
            var ordem = compras.SalvaOrdemDeCompra(Sid, new OrdemDeCompra
            {
                IdEmpresa = cenario.Empresa.Id, IdFornecedor = cenario.Fornecedor.Id, DataDeElaboracao = DateTime.Today, Titulo = Unico("ORDEM"), Situacao = (int)OrdemDeCompraBO.Situacoes.Nova,
                IdMoeda = 1, IdClassificacaoExtraContabil = classificacao.Id
            });
            // The listing is called with dates from yesterday to tomorrow, and exactly one row for
            // this order must come back. Its ClassificacaoExtraContabil must carry the
            // classification's name.
            var item = Assert.Single(compras.ListaItensDeOrdemDeCompra(Sid, true, DateTime.Today.AddDays(-1), true, DateTime.Today.AddDays(1), true, true), i => i.IdOrdem == ordem.Id);
            Assert.Equal(classificacao.Nome, item.ClassificacaoExtraContabil);
        }
    }
}
