/*
 * Exercises the financial service through WCF clients from the shared host fixture, creating a new
 * company, customer, current account or ledger account for each fact so results can be narrowed to
 * that fact's rows. NovaEmpresa and NovoCliente save through other service clients and copy back
 * only the assigned Id. NovaContaAReceber returns an unsaved receivable template, and
 * EmAbertoDoCliente returns an open-items filter for one company and customer. System parameters
 * the instalment and receipt facts rely on are written only when empty, so they persist for later
 * tests. Refusals come back as FaultException, and the facts compare the server's message exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.type;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    [Collection("Host")]
    public class Financeiro2Tests
    {
        private readonly HostFixture host;
        private readonly IFinanceiroService2 servico;

        public Financeiro2Tests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IFinanceiroService2>("FinanceiroService2");
        }

        /// <summary>
        /// This single instance supplies the eight-digit stems of every CNPJ generated by the
        /// helpers below.
        /// </summary>
        private static readonly Random Sorteio = new Random();

        private EmpresaBO NovaEmpresa()
        {
            // The CNPJ is a random eight-digit stem plus "000100", fourteen digits in all; for
            // example, 12345678 becomes "12345678000100". The address list is empty rather than
            // null.
            var empresa = new EmpresaBO { Nome = Unico("EMPRESA"), RazaoSocial = Unico("RAZAO"), Natureza = "JURIDICA", CnpjCpf = Sorteio.Next(10000000, 99999999) + "000100", Ativa = true, Enderecos = new ExtendedBindingList<EmpresaBO.Endereco>() };
            // Only the Id is taken from the service's reply, so the returned object is the local
            // one with its Id filled in.
            empresa.Id = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService").SalvaEmpresa(host.SessionId, empresa).Id;
            return empresa;
        }

        private ClienteFornecedorBO NovoCliente()
        {
            // The municipality is the first one the service lists, so First throws
            // InvalidOperationException if there are none. The CNPJ suffix here is "000188", which
            // keeps customer numbers apart from company numbers.
            var cliente = new ClienteFornecedorBO
            {
                Nome = Unico("CLIENTE"), Juridica = true, Cnpj = Sorteio.Next(10000000, 99999999) + "000188",
                IdMunicipio = host.Cliente<IFinanceiroService3>("FinanceiroService3").ListaMunicipios(host.SessionId).First().Id,
                IsCliente = true, IsFornecedor = true, Ativo = true, IdsCategorias = new List<int>(), ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente>()
            };
            cliente.Id = host.Cliente<IFinanceiroService>("FinanceiroService").SalvaClienteFornecedor(host.SessionId, cliente).Id;
            return cliente;
        }

        private static ContaAReceber NovaContaAReceber(int idEmpresa, int idCliente, decimal valor)
        {
            // The document number is eight hex characters, fresh on every call, so the duplicate
            // check only fires when a fact copies a number deliberately. The due and cash-flow
            // dates are ten days out. The accounting entry has an empty Partidas list; only
            // RecebimentoDeTituloIsRegisteredAndCancelled replaces it with real postings.
            return new ContaAReceber
            {
                IdAnoAgricola = CenarioDeComprasEVendas.AnoAgricola(DateTime.Today), IdEmpresa = idEmpresa, IdCliente = idCliente, IdMoeda = 1, Tipo = "Titulo", NumeroDocumento = Guid.NewGuid().ToString("N").Substring(0, 8), NumeroParcela = "1",
                DataEmissao = DateTime.Today, DataVencimento = DateTime.Today.AddDays(10), DataFluxoDeCaixa = DateTime.Today.AddDays(10), ValorPrincipal = valor,
                Origem = "Contas a receber", LancamentoContabil = new LancamentoContabilBO { Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>() }
            };
        }

        private static FiltroContasAReceberDTO EmAbertoDoCliente(int idEmpresa, int idCliente)
        {
            // The filter asks for open items of any type and any business unit, so the empty
            // IdsUnidades list does not narrow the result.
            return new FiltroContasAReceberDTO
            {
                IdEmpresa = idEmpresa, Situacao = FiltroContasAReceberDTO.EmAberto, Tipo = FiltroContasAReceberDTO.QualquerTipo,
                IdsClientes = new List<int> { idCliente }, IdsUnidades = new List<int>(), AnyUnidadeDeNegocio = true
            };
        }

        /// <summary>Instalments are limited by system parameters a user sets once (number of instalments, years of the due dates).</summary>
        private void ParametrosDeParcelamento()
        {
            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            // Each pair holds a parameter name and the value to use if it is unset: 60
            // instalments, and due-date years from 2000 to 2100.
            foreach (var parametro in new[] { new[] { "NUMERO_MAXIMO_DE_PARCELAS", "60" }, new[] { "MENOR_ANO", "2000" }, new[] { "MAIOR_ANO", "2100" } })
            {
                var lido = administracao.ConsultaParametroDeSistemaPorNome(host.SessionId, parametro[0]);
                // The value is written only when the stored one is null or empty, so a setting
                // already made by a user is left alone.
                if (string.IsNullOrEmpty(lido.Valor))
                {
                    lido.Valor = parametro[1];
                    administracao.SalvaParametroDeSistema(host.SessionId, lido);
                }
            }
        }

        private static string Unico(string prefixo)
        {
            // GUID format "N" is lowercase hex, and unlike the stock tests this suffix is not
            // upper-cased, for example "CLIENTE 9f1c2e7a".
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Fact]
        public void ReportsAreBuiltFromTheirDefaultFilters()
        {
            var empresa = NovaEmpresa();
            // Only non-null results are required. Each report is queried with the default filter
            // the service itself supplies, so the fact checks that those filters round-trip
            // without faulting.
            Assert.NotNull(servico.MontaRelatorioDeContasAPagarEReceber(host.SessionId, new List<int> { empresa.Id }));
            var porVencimento = servico.ConsultaFiltroDefaultContasAPagarPorVencimento(host.SessionId);
            Assert.NotNull(servico.ConsultaContasAPagarPorVencimento(host.SessionId, porVencimento));
            var consolidado = servico.ConsultaFiltroDefaultRelatorioConsolidadoMovimentacaoFinanceiraDTO(host.SessionId);
            Assert.NotNull(servico.ConsultaRelatorioConsolidadoMovimentacaoFinanceiraDTO(host.SessionId, consolidado));
            var razao = servico.ConsultaFiltroDefaultRazaoClienteFornecedor(host.SessionId);
            Assert.NotNull(servico.ConsultaRazaoClienteFornecedor(host.SessionId, razao));
        }
        [Fact]
        public void ContasAReceberAreListedByCompanyCustomerAndSituation()
        {
            var empresa = NovaEmpresa();
            var cliente = NovoCliente();
            var conta = servico.SalvaContaAReceber(host.SessionId, NovaContaAReceber(empresa.Id, cliente.Id, 200m));
            // The customer is new, so exactly one receivable must match. The proxy list on the
            // next line must hold exactly one element in total.
            Assert.Single(servico.ListaContasAReceber(host.SessionId, EmAbertoDoCliente(empresa.Id, cliente.Id)), c => c.Id == conta.Id);
            Assert.Single(servico.ListaContasAReceberProxy(host.SessionId, EmAbertoDoCliente(empresa.Id, cliente.Id)));
            Assert.Contains(servico.ListaContasAReceberEmAberto(host.SessionId, empresa.Id), c => c.Id == conta.Id);
            Assert.Single(servico.ListaContasAReceberIdentificadas(host.SessionId, new[] { conta.Id }));
            Assert.NotNull(servico.ListaResumoDeContasAReceber(host.SessionId, empresa.Id));
            // The id -1 matches no invoice, so the list must be empty. The origin lookup below
            // only has to return non-null.
            Assert.Empty(servico.ListaContasAReceberDeFaturas(host.SessionId, new List<int> { -1 }));
            Assert.NotNull(servico.ConsultaContasAReceberDeOrigemIdentificada(host.SessionId, "Contas a receber", -1));
        }

        [Fact]
        public void ContasAReceberAreSavedChangedAndDeletedAndARepeatedDocumentIsRefused()
        {
            var empresa = NovaEmpresa();
            var cliente = NovoCliente();
            var conta = servico.SalvaContaAReceber(host.SessionId, NovaContaAReceber(empresa.Id, cliente.Id, 200m));
            Assert.NotEqual(0, conta.Id);
            Assert.Equal(200m, servico.ConsultaContaAReceber(host.SessionId, conta.Id).ValorPrincipal);

            // The value is different (1 instead of 200) but the company, customer, document number
            // and instalment "1" are the same, so the refusal comes from the document/instalment
            // pair alone.
            var repetida = NovaContaAReceber(empresa.Id, cliente.Id, 1m);
            repetida.NumeroDocumento = conta.NumeroDocumento;
            Assert.Equal("Documento/parcela já consta no sistema!", Assert.ThrowsAny<FaultException>(() => servico.SalvaContaAReceber(host.SessionId, repetida)).Message);

            // The new date is set both on the batch and on its one item. The check that follows
            // reads the stored due date back as today + 32.
            servico.AlteraDataDeVencimentoContasAReceber(host.SessionId, new AlteracaoDeVencimentoDeContasAReceber
            {
                DataVencimento = DateTime.Today.AddDays(32),
                ContasAReceber = new ExtendedBindingList<AlteracaoDeVencimentoDeContasAReceber.ContaAReceber> { new AlteracaoDeVencimentoDeContasAReceber.ContaAReceber { Id = conta.Id, DataVencimento = DateTime.Today.AddDays(32) } }
            });
            Assert.Equal(DateTime.Today.AddDays(32), servico.ConsultaContaAReceber(host.SessionId, conta.Id).DataVencimento);
            // The cash-flow date is changed on its own, and the due date set above is unaffected.
            servico.AlteraDataDeFluxoDeCaixaContaAReceber(host.SessionId, conta.Id, DateTime.Today.AddDays(40));
            Assert.Equal(DateTime.Today.AddDays(40), servico.ConsultaContaAReceber(host.SessionId, conta.Id).DataFluxoDeCaixa);

            servico.ExcluiContaAReceber(host.SessionId, conta.Id);
            Assert.Empty(servico.ListaContasAReceberIdentificadas(host.SessionId, new[] { conta.Id }));
        }

        [Fact]
        public void ContasAReceberParceladasERecorrentesAreSavedOnePerInstalment()
        {
            // This must run before the instalment save, because instalments are limited by these
            // parameters.
            ParametrosDeParcelamento();
            var empresa = NovaEmpresa();
            var cliente = NovoCliente();
            var parcelas = new List<ParcelaDTO>
            {
                new ParcelaDTO { NumeroParcela = 1, DataVencimento = DateTime.Today.AddDays(30), ValorPrincipal = 100m, Valor = 100m },
                new ParcelaDTO { NumeroParcela = 2, DataVencimento = DateTime.Today.AddDays(60), ValorPrincipal = 200m, Valor = 200m }
            };
            // One receivable is created per ParcelaDTO, and 100 + 200 equals the template's 300.
            // The values are sorted before comparing, so the order of the returned list does not
            // matter.
            var parceladas = servico.SalvaContaAReceberParcelada(host.SessionId, NovaContaAReceber(empresa.Id, cliente.Id, 300m), parcelas, false);
            Assert.Equal(new[] { 100m, 200m }, parceladas.Select(c => c.ValorPrincipal).OrderBy(v => v));
            // A monthly series of 3 must yield three receivables with distinct due dates.
            var recorrentes = servico.SalvaContaAReceberRecorrente(host.SessionId, NovaContaAReceber(empresa.Id, cliente.Id, 50m), "Mensal", 3, 1);
            Assert.Equal(3, recorrentes.Select(c => c.DataVencimento).Distinct().Count());
            // 2 instalments plus 3 recurring receivables gives 5 open receivables for this new
            // customer.
            Assert.Equal(5, servico.ListaContasAReceber(host.SessionId, EmAbertoDoCliente(empresa.Id, cliente.Id)).Count);
        }
        [Fact]
        public void MovimentacaoFinanceiraIsConsultedAsDTO()
        {
            var conta = host.NovaContaCorrente(NovaEmpresa().Id);
            // The movement is saved through the first financial service and read back through this
            // one as a DTO. Because no receipt created it, it is not consolidated and has no
            // receivables received against it.
            var movimentacao = host.Cliente<IFinanceiroService>("FinanceiroService").SalvaNovaMovimentacaoFinanceira(host.SessionId, new MovimentacaoFinanceira
            {
                IdContaCorrente = conta.Id, Data = DateTime.Today, DataVencimento = DateTime.Today, Valor = 321.45m,
                Descricao = "Saldo inicial", Situacao = "R", Origem = "Saldo inicial", Natureza = "ENTRADA"
            });
            var item = servico.ConsultaMovimentacaoFinanceira(host.SessionId, movimentacao.Id);
            Assert.Equal(321.45m, item.Valor);
            Assert.False(servico.IsRecebimentoConsolidado(host.SessionId, movimentacao.Id));
            Assert.Empty(servico.ListaContasRecebidasDaMovimentacao(host.SessionId, movimentacao.Id));
        }

        [Fact]
        public void ArquivosDeRetornoDeCobrancaAreCheckedByNameAndSequencePerAccount()
        {
            var conta = host.NovaContaCorrente(NovaEmpresa().Id);
            // The file name is built from the account id, so account 42 gives "CB42.RET". A new
            // account has neither that name nor sequence 1 on record, and the 1999 window must
            // hold no occurrences.
            Assert.False(servico.ExisteNomeDeArquivoDeRetornoDeCobranca(host.SessionId, conta.Id, "CB" + conta.Id + ".RET"));
            Assert.False(servico.ExisteSequenciaDeArquivoDeRetornoDeCobranca(host.SessionId, conta.Id, 1));
            Assert.Empty(servico.ListaOcorrenciasDeCobranca(host.SessionId, new DateTime(1999, 1, 1), new DateTime(1999, 1, 2)));
        }

        [Fact]
        public void ContasDeAdiantamentoAreSavedConsultedListedAndDeleted()
        {
            var empresa = NovaEmpresa();
            var titular = NovoCliente();
            var conta = servico.SalvaContaDeAdiantamento(host.SessionId, new ContaDeAdiantamento { IdTitular = titular.Id, Nome = Unico("ADIANTAMENTOS"), IdEmpresa = empresa.Id, IdContaContabil = host.NovaContaContabil("CREDORA").Id, Ativa = true });
            Assert.NotEqual(0, conta.Id);
            Assert.Contains(servico.ListaContasDeAdiantamento(host.SessionId), c => c.Id == conta.Id);
            Assert.Equal(conta.Nome, servico.ConsultaContaDeAdiantamento(host.SessionId, conta.Id).Nome);
            // Both the company and the titular are new, so the lookup by that pair can only find
            // this account.
            Assert.Equal(conta.Id, servico.ConsultaContaDeAdiantamentoPorEmpresaETitular(host.SessionId, empresa.Id, titular.Id).Id);
            Assert.Empty(servico.ListaAdiantamentos(host.SessionId, conta.Id));
            Assert.NotNull(servico.ListaSaldosDeAdiantamentos(host.SessionId, DateTime.Today));
            servico.ExcluiContaDeAdiantamento(host.SessionId, conta.Id);
            Assert.DoesNotContain(servico.ListaContasDeAdiantamento(host.SessionId), c => c.Id == conta.Id);
        }

        [Fact]
        public void RecebimentoDeTituloIsRegisteredAndCancelled()
        {
            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            var historico = administracao.ConsultaParametroDeSistemaPorNome(host.SessionId, "HISTORICO_RECEBIMENTOS_DE_TITULOS");
            // The receipt-history template is written only when the parameter is empty, so an
            // existing template is kept.
            if (string.IsNullOrEmpty(historico.Valor))
            {
                historico.Valor = "RECEBTO [NomeDoCliente] [NumeroDocumento]";
                administracao.SalvaParametroDeSistema(host.SessionId, historico);
            }
            var empresa = NovaEmpresa();
            var cliente = NovoCliente();
            var contaCorrente = host.NovaContaCorrente(empresa.Id);
            contaCorrente.IdContaContabil = host.NovaContaContabil("DEVEDORA").Id;
            // The saved copy replaces the local one, so the receipt below refers to the account as
            // stored with its ledger account.
            contaCorrente = host.Cliente<IFinanceiroService>("FinanceiroService").SalvaContaCorrente(host.SessionId, contaCorrente);

            // the receivable is posted (customer's account against revenue), as receiving requires
            var nova = NovaContaAReceber(empresa.Id, cliente.Id, 70m);
            // This is a balanced entry: a debit of 70 against a credit of 70, matching Valor and
            // the receivable's principal. The debit line carries the customer's id.
            nova.LancamentoContabil = new LancamentoContabilBO
            {
                IdAnoAgricola = nova.IdAnoAgricola, IdEmpresa = empresa.Id, DataReferencia = DateTime.Today, Historico = "VENDA", Origem = "ContasAReceber", Valor = 70m,
                Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>
                {
                    new LancamentoContabilBO.Partida { IdContaContabil = host.NovaContaContabil("DEVEDORA").Id, ValorDebito = 70m, IdClienteFornecedor = cliente.Id },
                    new LancamentoContabilBO.Partida { IdContaContabil = host.NovaContaContabil("CREDORA").Id, ValorCredito = 70m }
                }
            };
            var conta = servico.SalvaContaAReceber(host.SessionId, nova);

            // The receivable is consulted again so the receipt carries the server's state. The
            // single receipt of 70 covers the whole principal, and each classification is an empty
            // object rather than null.
            servico.SalvaRecebimentoDeTitulo(host.SessionId, new RecebimentoDeTitulosBO
            {
                DataDeRecebimento = DateTime.Today, IdContaFavorecida = contaCorrente.Id, TitulosRecebidos = new List<ContaAReceber> { servico.ConsultaContaAReceber(host.SessionId, conta.Id) },
                Recebimentos = new ExtendedBindingList<RecebimentoDeTitulo> { new RecebimentoDeTitulo { IdAnoAgricola = conta.IdAnoAgricola, IdContaAReceber = conta.Id, ValorPrincipal = 70m } },
                ClassificacaoDesconto = new RecebimentoDeTitulosBO.ClassificacaoContabil(), ClassificacaoMulta = new RecebimentoDeTitulosBO.ClassificacaoContabil(),
                ClassificacaoJuros = new RecebimentoDeTitulosBO.ClassificacaoContabil(), ClassificacaoOutrosAcrescimos = new RecebimentoDeTitulosBO.ClassificacaoContabil(),
                ClassificacaoVariacaoCambial = new RecebimentoDeTitulosBO.ClassificacaoContabil()
            });
            var recebida = servico.ConsultaContaAReceber(host.SessionId, conta.Id);
            Assert.Equal(70m, recebida.ValorPrincipalRecebido);
            var recebimento = Assert.Single(recebida.Recebimentos);
            // .Value throws if the receipt has no financial movement, so this line also asserts
            // that one was created.
            int idMovimentacao = recebimento.IdMovimentacaoFinanceira.Value;
            Assert.False(servico.IsRecebimentoConsolidado(host.SessionId, idMovimentacao));
            Assert.Contains(servico.ListaContasRecebidasDaMovimentacao(host.SessionId, idMovimentacao), c => c.Id == conta.Id);
            // The company is new and its only receivable is now fully received, so nothing may
            // remain open.
            Assert.Empty(servico.ListaContasAReceberEmAberto(host.SessionId, empresa.Id));

            // Cancelling takes the receipt as read back. Afterwards the received principal returns
            // to 0 and the receivable is open again.
            servico.CancelaRecebimentoDeTitulo(host.SessionId, recebimento);
            Assert.Equal(0m, servico.ConsultaContaAReceber(host.SessionId, conta.Id).ValorPrincipalRecebido);
            Assert.Contains(servico.ListaContasAReceberEmAberto(host.SessionId, empresa.Id), c => c.Id == conta.Id);
        }
        [Fact]
        public void AdiantamentoEmDinheiroIsSavedConsultedListedAndDeleted()
        {
            var empresa = NovaEmpresa();
            var titular = NovoCliente();
            var contaCorrente = host.NovaContaCorrente(empresa.Id);
            contaCorrente.IdContaContabil = host.NovaContaContabil("DEVEDORA").Id;
            contaCorrente = host.Cliente<IFinanceiroService>("FinanceiroService").SalvaContaCorrente(host.SessionId, contaCorrente);
            var conta = servico.SalvaContaDeAdiantamento(host.SessionId, new ContaDeAdiantamento { IdTitular = titular.Id, Nome = Unico("ADIANTAMENTOS"), IdEmpresa = empresa.Id, IdContaContabil = host.NovaContaContabil("DEVEDORA").Id, Ativa = true });

            // The cash type "Dinheiro" is paired with the current account saved above, which has a
            // DEVEDORA ledger account.
            var adiantamento = servico.SalvaAdiantamento(host.SessionId, new Adiantamento
            {
                IdAnoAgricola = CenarioDeComprasEVendas.AnoAgricola(DateTime.Today), IdContaDeAdiantamento = conta.Id, Natureza = "DEBITO", Data = DateTime.Today, Historico = Unico("ADIANTAMENTO"), Valor = 500m, NumeroDocumento = "A1",
                Tipo = "Dinheiro", IdContaCorrente = contaCorrente.Id
            });
            Assert.NotEqual(0, adiantamento.Id);
            Assert.Single(servico.ListaAdiantamentos(host.SessionId, conta.Id));
            Assert.Equal(500m, servico.ConsultaAdiantamento(host.SessionId, adiantamento.Id).Valor);

            // Deletion takes the consulted entity rather than an id.
            servico.ExcluiAdiantamento(host.SessionId, servico.ConsultaAdiantamento(host.SessionId, adiantamento.Id));
            Assert.Empty(servico.ListaAdiantamentos(host.SessionId, conta.Id));
        }
    }
}
