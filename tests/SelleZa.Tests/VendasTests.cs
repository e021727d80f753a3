/*
 * Exercises the sales operations of IVendasService end to end, through a client of the running
 * host. It covers sale options, grain sale contracts and their price fixings, standard invoices,
 * state registrations, importing and validating an outbound NF-e, billing queries, delivery
 * confirmations, faturas, and faturas issued from service receipts. Every call passes the
 * fixture's session id. Records take run-unique numbers from the scenario's NovoNumero, so
 * listings can be searched for the test's own rows. Several tests walk a record through the states
 * the service enforces, checking each refusal by its exact fault message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.service;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>The sales jobs of IVendasService, through a WCF client of the running host.</summary>
    [Collection("Host")]
    public class VendasTests
    {
        /// <summary>
        /// Shared fixture of the "Host" collection, source of the session id, clients, business
        /// units and accounts.
        /// </summary>
        private readonly HostFixture host;
        /// <summary>
        /// Client for the "VendasService" endpoint; other services open their own clients where
        /// needed.
        /// </summary>
        private readonly IVendasService servico;
        /// <summary>
        /// Scenario supplying crop year, item, company, client and run-unique numbers.
        /// </summary>
        private readonly CenarioDeComprasEVendas cenario;

        /// <summary>
        /// xUnit builds a new instance for each test; the fixture is shared across the collection.
        /// </summary>
        public VendasTests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IVendasService>("VendasService");
            cenario = CenarioDeComprasEVendas.Do(host);
        }

        /// <summary>
        /// Session id passed as the first argument of every service call.
        /// </summary>
        private string Sid
        {
            get { return host.SessionId; }
        }

        [Fact]
        public void OpcaoDeVendaSalvaExercidaCanceladaEExcluida()
        {
            // An open option of 6000 at price 100 with a discount rate of 10, for a business unit
            // created for this test.
            var opcao = new OpcaoDeVendaBO
            {
                IdAnoAgricola = cenario.IdAnoAgricola,
                IdProduto = cenario.IdItem,
                IdVendedor = cenario.Empresa.Id,
                IdComprador = cenario.Cliente.Id,
                IdUnidadeDeNegocio = host.NovaUnidadeDeNegocio(),
                IdMoeda = 1,
                DataDaOpcao = DateTime.Today,
                Quantidade = 6000M,
                Preco = 100M,
                TaxaDeDescontos = 10M
            };
            int id = servico.SalvaOpcaoDeVenda(Sid, opcao).Id;
            Assert.True(id > 0);

            // The option read back carries the buyer and seller names.
            var consultada = servico.ConsultaOpcaoDeVenda(Sid, id);
            Assert.Equal(cenario.Cliente.Nome, consultada.NomeDoComprador);
            Assert.Equal(cenario.Empresa.Nome, consultada.NomeDoVendedor);
            // Expects a projected net price of 90 from Preco 100 and TaxaDeDescontos 10.
            Assert.Equal(90M, consultada.PrecoLiquidoProjetado);
            // Flags true, false, false list this option while it is open.
            Assert.Contains(servico.ListaOpcoesDeVendas(Sid, true, false, false, cenario.IdAnoAgricola), o => o.Id == id);

            // Setting an exercise date marks the option exercised and takes it out of that
            // listing.
            servico.AlteraDataDeExercicioDeOpcaoDeVenda(Sid, id, DateTime.Today);
            Assert.True(servico.ConsultaOpcaoDeVenda(Sid, id).Exercida);
            Assert.DoesNotContain(servico.ListaOpcoesDeVendas(Sid, true, false, false, cenario.IdAnoAgricola), o => o.Id == id);
            // A cancellation date likewise sets Cancelada.
            servico.AlteraDataDeCancelamentoDeOpcaoDeVenda(Sid, id, DateTime.Today);
            Assert.True(servico.ConsultaOpcaoDeVenda(Sid, id).Cancelada);

            // After deletion Consulta returns null, and a second deletion faults with the
            // not-found message.
            servico.ExcluiOpcaoDeVenda(Sid, id);
            Assert.Null(servico.ConsultaOpcaoDeVenda(Sid, id));
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiOpcaoDeVenda(Sid, id));
            Assert.Equal("Opção não encontrada!", erro.Message);
        }

        /// <summary>
        /// Saves a fixed-price grain contract for the scenario's company, client and item, at price
        /// 120 and the volume given. It has a run-unique number and delivery place and no
        /// deliveries or maturities, and the saved copy is returned.
        /// </summary>
        private ContratoDeVendaDeGraos NovoContrato(int volume)
        {
            return servico.SalvaContrato(Sid, new ContratoDeVendaDeGraos
            {
                IdAnoAgricola = cenario.IdAnoAgricola,
                DataDoContrato = DateTime.Today,
                Tipo = "Fixo",
                Criterio = "Peso de origem",
                ResponsabilidadeDoFrete = "Cliente",
                Numero = "CT-" + cenario.NovoNumero(),
                IdEmpresa = cenario.Empresa.Id,
                IdCliente = cenario.Cliente.Id,
                IdItemDeEstoque = cenario.IdItem,
                LocalDeEntrega = "ARMAZEM " + cenario.Execucao,
                VolumeNegociado = volume,
                PrecoDeVenda = 120M,
                Situacao = "Entregando",
                IdUnidadeDeNegocio = host.NovaUnidadeDeNegocio(),
                Entregas = new List<EntregaDeContratoDeVendaDeGraos>(),
                Vencimentos = new List<VencimentoDeContratoDeVendaDeGraos>()
            });
        }

        [Fact]
        public void ContratoDeVendaDeGraosSalvoListadoEExcluido()
        {
            var contrato = NovoContrato(60000);
            Assert.True(contrato.Id > 0);
            // The contract read back keeps its number and negotiated volume.
            var lido = servico.ConsultaContrato(Sid, contrato.Id);
            Assert.Equal(contrato.Numero, lido.Numero);
            Assert.Equal(60000, lido.VolumeNegociado);
            // The contract must appear in each listing whose filters it matches: crop year;
            // company and client; crop year, item and client; and contracts with delivery
            // authorized for item and client.
            Assert.Contains(servico.ListaContratosDoAno(Sid, cenario.IdAnoAgricola), c => c.Id == contrato.Id);
            Assert.Contains(servico.ListaContratosDaEmpresaECliente(Sid, cenario.Empresa.Id, cenario.Cliente.Id), c => c.Id == contrato.Id);
            Assert.Contains(servico.ListaContratosDoAnoProdutoECliente(Sid, cenario.IdAnoAgricola, cenario.IdItem, cenario.Cliente.Id), c => c.Id == contrato.Id);
            Assert.Contains(servico.ListaContratosComEntregaAutorizada(Sid, cenario.IdItem, cenario.Cliente.Id), c => c.Id == contrato.Id);
            // The delivery place built from the run's Execucao appears among the places listed.
            Assert.Contains("ARMAZEM " + cenario.Execucao, servico.ListaLocaisDeEntrega(Sid));

            // Deletion takes the contract as read back, and the crop-year listing then omits it.
            servico.ExcluiContrato(Sid, lido);
            Assert.DoesNotContain(servico.ListaContratosDoAno(Sid, cenario.IdAnoAgricola), c => c.Id == contrato.Id);
        }

        [Fact]
        public void FixacaoDePrecoSalvaEAcimaDoVolumeDoContratoERecusada()
        {
            // A contract negotiated at 60000.
            var contrato = NovoContrato(60000);
            // A fixing of 30000 at a flat price, half the negotiated volume.
            var fixacao = servico.SalvaFixacaoDePreco(Sid, new FixacaoDePreco
            {
                IdContrato = contrato.Id, NumeroDoContratoDeFixacao = "FX-1", Data = DateTime.Today, Tipo = "Preço flat em R$/sc", VolumeFixado = 30000, PrecoFlat = 125M, FatorDeConversaoBushelSaca = 2.204622M
            });
            Assert.True(fixacao.Id > 0);
            Assert.Equal(30000, servico.ConsultaFixacaoDePreco(Sid, fixacao.Id).VolumeFixado);
            Assert.Single(servico.ListaFixacoesDePrecos(Sid, contrato.Id));

            // A second fixing of 40000 would bring the total to 70000, over the 60000 negotiated,
            // so it is refused with the message below.
            var excesso = Assert.ThrowsAny<FaultException>(() => servico.SalvaFixacaoDePreco(Sid, new FixacaoDePreco
            {
                IdContrato = contrato.Id, NumeroDoContratoDeFixacao = "FX-2", Data = DateTime.Today, Tipo = "Preço flat em R$/sc", VolumeFixado = 40000, PrecoFlat = 125M, FatorDeConversaoBushelSaca = 2.204622M
            }));
            Assert.Equal("Esta fixação de preço excede o volume negociado no contrato!", excesso.Message);

            // After the first fixing is deleted the contract has none.
            servico.ExcluiFixacaoDePreco(Sid, fixacao);
            Assert.Empty(servico.ListaFixacoesDePrecos(Sid, contrato.Id));
        }

        [Fact]
        public void FaturaPadraoSalvaListadaEExcluida()
        {
            string nome = "FATURA PADRAO " + cenario.NovoNumero();
            // Active standard invoice with accounts 1 and 2 and an empty discount list.
            var salva = servico.SalvaFaturaPadrao(Sid, new FaturaPadrao { Nome = nome, Situacao = "Ativa", IdContaReceita = 1, IdContaDescontoComercial = 2, Descontos = new System.ComponentModel.BindingList<DescontoEmFaturaPadrao>() });
            Assert.True(salva.Id > 0);
            Assert.Contains(servico.ListaFaturasPadrao(Sid), f => f.Id == salva.Id && f.Nome == nome);
            Assert.Equal(nome, servico.ConsultaFaturaPadrao(Sid, salva.Id).Nome);
            // Deletion takes a fresh read of the invoice.
            servico.ExcluiFaturaPadrao(Sid, servico.ConsultaFaturaPadrao(Sid, salva.Id));
            Assert.DoesNotContain(servico.ListaFaturasPadrao(Sid), f => f.Id == salva.Id);
        }

        [Fact]
        public void InscricaoEstadualSalvaListadaRepetidaRecusadaEExcluida()
        {
            string numero = "IE" + cenario.NovoNumero();
            // A registration for the scenario's company under a run-unique number.
            var inscricao = servico.SalvaInscricaoEstadual(Sid, new InscricaoEstadual { Numero = numero, IdEmpresa = cenario.Empresa.Id, Nome = "FAZENDA " + numero, Ativa = true });
            Assert.True(inscricao.Id > 0);
            Assert.Contains(servico.ListaInscricoesEstaduais(Sid), i => i.Id == inscricao.Id);
            Assert.Contains(servico.ListaInscricoesEstaduaisAtivas(Sid), i => i.Id == inscricao.Id);
            Assert.Equal(numero, servico.ConsultaInscricaoEstadual(Sid, inscricao.Id).Numero);

            // Same number, other name: refused, with the number in the message.
            var repetida = Assert.ThrowsAny<FaultException>(() => servico.SalvaInscricaoEstadual(Sid, new InscricaoEstadual { Numero = numero, IdEmpresa = cenario.Empresa.Id, Nome = "OUTRA", Ativa = true }));
            Assert.Equal(string.Format("O número {0} já pertence a outra inscrição!", numero), repetida.Message);

            // Deletes by id; a second deletion faults with the id in the message.
            servico.ExcluiInscricaoEstadual(Sid, inscricao.Id);
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiInscricaoEstadual(Sid, inscricao.Id));
            Assert.Equal(string.Format("Inscrição {0} não encontrada!", inscricao.Id), erro.Message);
        }

        /// <summary>The NF-e sample read as an outbound invoice (the way the client imports it), under this run's number and key.</summary>
        private NotaFiscalDeSaida NotaDeSaidaImportada()
        {
            // Reads the sample XML as an outbound invoice; the lines and totals checked later come
            // from that file.
            var nota = ComprasTests.LeNFe(() => new XmlDomainSerializer().DesserializaNotaFiscalDeSaida(ComprasTests.Dado("nfeProc_v4.00.xml")));
            // The run number, and the key derived from it, replace the file's so each run saves a
            // new invoice.
            int numero = cenario.NovoNumero();
            nota.IdEmpresa = cenario.Empresa.Id;
            nota.IdCliente = cenario.Cliente.Id;
            // Outside the agricultural vertical the invoice takes the crop year that starts in its issue year.
            nota.IdAnoAgricola = CenarioDeComprasEVendas.AnoAgricola(nota.DataDeEmissao);
            nota.NumeroNotaFiscal = numero.ToString();
            nota.ChaveDeAcesso = ComprasTests.ChaveUnica(numero);
            return nota;
        }

        [Fact]
        public void NotaFiscalDeSaidaImportadaDoXmlEValidadaAteAContabilizacao()
        {
            var nota = NotaDeSaidaImportada();
            // Three lines besides the total rows.
            Assert.Equal(3, nota.Itens.Count(i => !i.IsTotal));
            Assert.Equal("VENDA DE PRODUCAO DO ESTABELECIMENTO", nota.NaturezaDaOperacao);

            // Revenue account and business unit of each line are the user's choice on the screen, not the XML's.
            var recusa = Assert.ThrowsAny<FaultException>(() => servico.SalvaNotaFiscalDeSaida(Sid, nota));
            // One fault message carries more than one finding: the account of item 1 and the
            // business unit of item 3 are both in it.
            Assert.Contains("Conta contábil do item 1 não informada!", recusa.Message);
            Assert.Contains("Unidade de negócio do item 3 não informada!", recusa.Message);
            // One new revenue account and business unit for all lines.
            int idReceita = host.NovaContaContabil("CREDORA").Id, idUnidade = host.NovaUnidadeDeNegocio();
            foreach (var item in nota.Itens.Where(i => !i.IsTotal))
            {
                item.IdContaDeReceita = idReceita;
                item.IdUnidadeDeNegocio = idUnidade;
                // Unit of measure 2 on every line.
                item.IdUnidadeDeMedida = 2;
                // The factory sums additions before it reads the item's IPI and ICMS ST; the screen recomputes the line on edit.
                item.CalculaValorAcrescimosEDescontos();
                item.CalculaValorLiquido();
            }
            // With the lines complete, the next refusal is the client's missing accounting
            // account.
            var semConta = Assert.ThrowsAny<FaultException>(() => servico.SalvaNotaFiscalDeSaida(Sid, nota));
            Assert.Equal("Cliente não possui uma conta contábil vinculada!", semConta.Message);
            nota.IdContaContabilDoCliente = host.NovaContaContabil("DEVEDORA").Id;
            // Duplicates total and net value of the sample both come to 296.60.
            Assert.Equal(296.60M, nota.ValorTotalDasDuplicatas);
            Assert.Equal(296.60M, nota.ValorLiquido);

            // With lines, volumes and instalments valid the invoice reaches its accounting, which needs the
            // company's taxes and their accounts: without them nothing is kept.
            var semImpostos = Assert.ThrowsAny<FaultException>(() => servico.SalvaNotaFiscalDeSaida(Sid, nota));
            // ICMS is not yet registered for the company, so the save faults.
            Assert.Equal("Imposto ICMS não cadastrado!", semImpostos.Message);
            // The refused save kept nothing: the key finds no invoice.
            Assert.Null(servico.ConsultaNotaFiscalDeSaidaPelaChaveOuNumero(Sid, nota.ChaveDeAcesso, 0, null, null));

            // With the company's taxes and their accounts the invoice is kept, and found by its key.
            var contabilidade = host.Cliente<IContabilidadeGerencialService2>("ContabilidadeGerencialService2");
            int idDespesa = host.NovaContaContabil("DEVEDORA").Id, idProvisao = host.NovaContaContabil("CREDORA").Id;
            // Registers the seven taxes for the scenario's company, all with the same expense
            // debit and provision credit accounts.
            foreach (string imposto in new[] { "ICMS", "ICMS ST", "IPI", "PIS", "PIS ST", "COFINS", "COFINS ST" })
            {
                contabilidade.SalvaImposto(Sid, new Imposto { Nome = imposto, IdEmpresa = cenario.Empresa.Id, Ativo = true, IdContaContabilDebito = idDespesa, IdContaContabilCredito = idProvisao });
            }
            // This save succeeds, and the key lookup returns the same Id.
            int idNota = servico.SalvaNotaFiscalDeSaida(Sid, nota).Id;
            Assert.True(idNota > 0);
            Assert.Equal(idNota, servico.ConsultaNotaFiscalDeSaidaPelaChaveOuNumero(Sid, nota.ChaveDeAcesso, 0, null, null).Id);
        }

        [Fact]
        public void ConsultasDeFaturamentoProjecaoERelatorioDeVendas()
        {
            // Only checks that each query returns a value.
            Assert.NotNull(servico.ConsultaMesesDeFaturamento(Sid));
            Assert.NotNull(servico.ListaVendasAFaturar(Sid, cenario.IdAnoAgricola, cenario.Cliente.Id));
            Assert.NotNull(servico.ListaFaturasProxy(Sid, DateTime.Today.Year, DateTime.Today.Month));
            Assert.NotNull(servico.ListaProjecoesDeEstoquesAgricolas(Sid, cenario.IdAnoAgricola, null));
            Assert.NotNull(servico.ConsultaRelatorioDeVendas(Sid, DateTime.Today.AddDays(-1), DateTime.Today));
        }

        [Fact]
        public void ConfirmacaoDeEntregaDeNotaInexistente()
        {
            // A negated run number is used as an id that finds no confirmation, so consultation
            // returns null.
            Assert.Null(servico.ConsultaConfirmacaoDeEntrega(Sid, -cenario.NovoNumero()));
            // Kept in a local so the lambda and the expected message use the same id.
            int id = -cenario.NovoNumero();
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiConfirmacaoDeEntrega(Sid, id));
            Assert.Equal(string.Format("Confirmação {0} não encontrada!", id), erro.Message);
        }

        [Fact]
        public void FaturaSemItensSalvaConsultadaEExcluida()
        {
            // A services fatura with no items, discounts or duplicates is accepted.
            var fatura = servico.SalvaFatura(Sid, new FaturaBO
            {
                TipoDeFatura = "Serviços",
                DataDeEmissao = DateTime.Today,
                IdEmpresa = cenario.Empresa.Id,
                IdCliente = cenario.Cliente.Id,
                Observacoes = "FATURA " + cenario.NovoNumero(),
                Itens = new System.ComponentModel.BindingList<FaturaBO.Item>(),
                Descontos = new System.ComponentModel.BindingList<FaturaBO.Desconto>(),
                Duplicatas = new System.ComponentModel.BindingList<FaturaBO.Duplicata>()
            });
            Assert.True(fatura.Id > 0);
            // The service assigns a crop year.
            Assert.NotNull(fatura.IdAnoAgricola);
            var lida = servico.ConsultaFatura(Sid, fatura.Id);
            Assert.Equal(fatura.Observacoes, lida.Observacoes);
            Assert.Single(servico.ListaFaturasIdentificadas(Sid, new List<int> { fatura.Id }));
            // Found in the listing for the current year and month, those of its emission date.
            Assert.Contains(servico.ListaFaturasProxy(Sid, DateTime.Today.Year, DateTime.Today.Month), f => f.Id == fatura.Id);

            // After deletion the lookup by id returns nothing.
            servico.ExcluiFatura(Sid, fatura.Id);
            Assert.Empty(servico.ListaFaturasIdentificadas(Sid, new List<int> { fatura.Id }));

            // a sales invoice of outgoing notes that also holds a debit note is refused for it
            var padrao = servico.SalvaFaturaPadrao(Sid, new FaturaPadrao { Nome = "FATURA PADRAO " + cenario.NovoNumero(), Situacao = "Ativa", IdContaReceita = 1, IdContaDescontoComercial = 2, Descontos = new System.ComponentModel.BindingList<DescontoEmFaturaPadrao>() });
            // Item ids 1 and 2 only supply the two origin types. The refusal states that a sales
            // fatura holds outbound invoices only.
            var mista = Assert.ThrowsAny<FaultException>(() => servico.SalvaFatura(Sid, new FaturaBO
            {
                TipoDeFatura = "Vendas", DataDeEmissao = DateTime.Today, IdEmpresa = cenario.Empresa.Id, IdCliente = cenario.Cliente.Id, IdFaturaPadrao = padrao.Id,
                Itens = new System.ComponentModel.BindingList<FaturaBO.Item> { new FaturaBO.Item { TipoDeOrigem = "NF DE SAÍDA", IdOrigem = 1 }, new FaturaBO.Item { TipoDeOrigem = "NOTA DE DÉBITO", IdOrigem = 2 } },
                Descontos = new System.ComponentModel.BindingList<FaturaBO.Desconto>(),
                Duplicatas = new System.ComponentModel.BindingList<FaturaBO.Duplicata>()
            }));
            Assert.Equal("A fatura deve conter apenas notas fiscais de saída!", mista.Message);
        }

        /// <summary>A receipt of three items of 100 with a discount of 10: the shares 3.33 round short of the discount, and the entry still balances.</summary>
        [Fact]
        public void FaturaEmitidaDeReciboDeServicosComDescontoContabilizada()
        {
            // Discount account, registered below by its reduced code in the system parameter
            // CONTA_CONTABIL_DESCONTOS_CONCEDIDOS.
            var contaDeDescontos = host.NovaContaContabil("DEVEDORA");
            // Client account and business unit used only by this test.
            int idContaDoCliente = host.NovaContaContabil("DEVEDORA").Id, idUnidade = host.NovaUnidadeDeNegocio();
            var cliente = HostFixture.NoBanco(() =>
            {
                // Random is seeded from a GUID hash, so calls in quick succession do not share a
                // seed; Next(30, 99) gives 30 to 98 for the CNPJ.
                var clifor = new ClienteFornecedorBO { Nome = "CLIENTE RECIBO " + cenario.NovoNumero(), Juridica = true, Cnpj = cenario.Cnpj(new Random(Guid.NewGuid().GetHashCode()).Next(30, 99)), Ativo = true, IsCliente = true, IdMunicipio = 1, IdContaCliente = idContaDoCliente, FormaDeLancamentoDosRebates = Domain.constants.FormasDeLancamentoDeRebates.NaoSeAplica, IdsCategorias = new List<int>(), ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente>() };
                WorkingUnit.StartTransaction();
                new ClienteFornecedorRepository().SalvaClienteFornecedor(clifor);
                // The parameter is written in the same transaction as the client.
                new ParametroDeSistemaRepository().AtualizaParametro("CONTA_CONTABIL_DESCONTOS_CONCEDIDOS", contaDeDescontos.CodigoReduzido, true);
                WorkingUnit.CommitTransaction();
                return clifor;
            });
            // Each call makes a new item of 100 crediting account 1.
            Func<ReciboDeServicos.Item> item = () => new ReciboDeServicos.Item { IdContaCredito = 1, IdUnidadeDeNegocio = idUnidade, Descricao = "Assessoria", Valor = 100M };
            // A receipt of three items, 300 in all, with a discount of 10, saved through
            // IServicosService2.
            var recibo = host.Cliente<IServicosService2>("ServicosService2").SalvaReciboDeServicos(Sid, new ReciboDeServicos
            {
                DataDeEmissao = DateTime.Today, DataDeVencimento = DateTime.Today.AddDays(30), IdEmpresa = cenario.Empresa.Id, IdCliente = cliente.Id, ValorDoDesconto = 10M,
                Itens = new System.ComponentModel.BindingList<ReciboDeServicos.Item> { item(), item(), item() }
            });
            // Issues the fatura of the receipt, after which its accounting entry is read.
            servico.EmiteFaturasDeRecibosDeServicos(Sid, new[] { recibo.Id });
            // The entry is read by origin "Recibo de Serviços" and receipt id.
            var partidas = HostFixture.NoBanco(() => new LancamentoContabilRepository().Consulta("Recibo de Serviços", recibo.Id)).Partidas;
            // Shares of 3.33 on three items sum to 9.99 against the discount of 10, yet credits
            // and debits both total 300.
            Assert.Equal(300M, partidas.Sum(p => p.ValorCredito ?? 0));
            Assert.Equal(300M, partidas.Sum(p => p.ValorDebito ?? 0));
        }
    }
}
