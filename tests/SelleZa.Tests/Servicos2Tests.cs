/*
 * Runs each operation of the second services contract end to end, through a WCF client of the host
 * that the "Host" collection shares. It covers debit notes, timesheets and the billable items they
 * produce, tax obligations and their schedules, notification parameters, the billing queue,
 * service receipts and billing requirements. Each test creates its own records and gives names a
 * random suffix, so lookups by name or description match only what that test made. NovaFolha
 * creates timesheets, first making a contract item through the first services contract when asked.
 * The billable item a save produces is then found by reading its table directly. Service errors
 * arrive as FaultException, and several tests check their exact message text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>The jobs of IServicosService2, through a WCF client of the running host.</summary>
    [Collection("Host")]
    public class Servicos2Tests
    {
        /// <summary>
        /// Shared fixture that supplies the session id, the WCF clients and database access for
        /// every test in the collection.
        /// </summary>
        private readonly HostFixture host;
        /// <summary>
        /// A proxy for the "ServicosService2" endpoint, made in the constructor; xUnit builds a new
        /// class instance for each test, so each test gets its own proxy.
        /// </summary>
        private readonly IServicosService2 servico;
        /// <summary>
        /// The company, customer and supplier whose ids the tests use as the owners and parties of
        /// the records they create.
        /// </summary>
        private readonly CenarioDeComprasEVendas cenario;

        public Servicos2Tests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IServicosService2>("ServicosService2");
            // The scenario comes from CenarioDeComprasEVendas.Do(host); every test reads its
            // Empresa, Cliente and Fornecedor from it.
            cenario = CenarioDeComprasEVendas.Do(host);
        }

        private string Sid
        {
            // Read from the fixture on each use; every service call takes it as its first
            // argument.
            get { return host.SessionId; }
        }

        private static string Unico(string prefixo)
        {
            // Format "N" yields 32 hex digits with no hyphens, and the first 8 are kept, so
            // Unico("CT") gives "CT " followed by 8 hex digits, such as "CT 3f2a9c01".
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>The billable item a timesheet made (read straight from the table: the services give no lookup by origin).</summary>
        private static int IdDoFaturavelDaFolha(int idFolha)
        {
            // Runs through HostFixture.NoBanco. Single throws when the sheet has no billable or
            // more than one, so a save that fails to produce exactly one billable fails the
            // calling test here. The origin text must match "Folha de serviços" exactly.
            return HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<FaturavelEntity>().Single(f => f.Origem == "Folha de serviços" && f.IdOrigem == idFolha).Id);
        }

        /// <summary>A service contract item of the customer (timesheets bill through one), made with IServicosService.</summary>
        private int NovoItemDeContrato(int idCliente)
        {
            // A separate client, because services and contracts are saved through the first
            // services contract, not this one.
            var servicos = host.Cliente<IServicosService>("ServicosService");
            // The service's unit value of 150 is the same as the rate the timesheets in NovaFolha
            // use.
            var servicoPrestado = servicos.SalvaServico(Sid, new Servico { Nome = Unico("HORA TECNICA"), Ativo = true, ValorUnitario = 150M });
            // The contract runs for one year from today and uses business unit id 1.
            var contrato = new ContratoDeServicos { Ativo = true, NumeroContrato = Unico("CT"), DataContratacao = DateTime.Today, DataInicio = DateTime.Today, DataTermino = DateTime.Today.AddYears(1), IdEmpresa = cenario.Empresa.Id, IdUnidadeDeNegocio = 1, IdCliente = idCliente, FormaDeCobranca = "Mensal", FormaDeRemuneracao = "Por hora" };
            // The installment lists are set to empty lists rather than left null; the item has a
            // zero total and uses revenue account id 1.
            contrato.Itens.Add(new ContratoDeServicos.Item { IdServico = servicoPrestado.Id, DescricaoParaNF = "Horas técnicas", FormaDeRemuneracao = "Por hora", ValorTotal = 0M, DiaDeVencimento = 10, IdSacado = idCliente, IdContaDeReceita = 1, Parcelas = new List<ContratoDeServicos.Parcela>(), ParcelasExcluidas = new List<ContratoDeServicos.Parcela>() });
            contrato = servicos.SalvaContrato(Sid, contrato);
            // The contract is read back to get the item's id; Single requires that the saved
            // contract has exactly one item.
            return servicos.ConsultaContrato(Sid, contrato.Id).Itens.Single().Id;
        }

        /// <summary>
        /// Saves a sheet of two items, 2 × 150 = 300 and 1 × 150 = 150, which add up to the
        /// declared total of 450. The customer defaults to the scenario's, and comItemDeContrato
        /// false leaves IdItemDeContrato null.
        /// </summary>
        private FolhaDeServicos NovaFolha(string profissional, DateTime abertura, int? idCliente = null, bool comItemDeContrato = true)
        {
            // A caller's customer also becomes the customer of the contract item created below, so
            // sheet and item always belong to the same customer.
            int cliente = idCliente ?? cenario.Cliente.Id;
            var folha = new FolhaDeServicos
            {
                DataDeAbertura = abertura,
                IdEmpresa = cenario.Empresa.Id,
                IdCliente = cliente,
                IdItemDeContrato = comItemDeContrato ? NovoItemDeContrato(cliente) : (int?)null,
                Profissional = profissional,
                DescricaoDosServicos = "Horas de consultoria",
                ValorUnitario = 150M,
                ValorTotal = 450M,
                DataDeVencimento = abertura.AddDays(30),
                Itens = new BindingList<ItemDeFolhaDeServicos>
                {
                    new ItemDeFolhaDeServicos { DataDeExecucao = abertura, DescricaoDosServicos = "Visita", Quantidade = 2M, ValorUnitario = 150M, Valor = 300M },
                    new ItemDeFolhaDeServicos { DataDeExecucao = abertura.AddDays(1), DescricaoDosServicos = "Relatório", Quantidade = 1M, ValorUnitario = 150M, Valor = 150M }
                }
            };
            // Returns the sheet the service sends back, whose Id is set; callers use it to find
            // the billable.
            return servico.SalvaFolhaDeServicos(Sid, folha);
        }

        [Fact]
        public void NotaDeDebitoSalvaListadaEExcluida()
        {
            string descricao = Unico("Reembolso");
            var nota = new NotaDeDebito
            {
                DataDeEmissao = new DateTime(2024, 5, 10),
                IdEmpresa = cenario.Empresa.Id,
                IdCliente = cenario.Cliente.Id,
                IdContaCredito = 1,
                Observacoes = descricao,
                Itens = new BindingList<ItemDeNotaDeDebito>
                {
                    new ItemDeNotaDeDebito { DataDoDocumento = new DateTime(2024, 5, 9), NumeroDoDocumento = "123", Descricao = descricao, Valor = 75M, Origem = "Manual" }
                }
            };
            // Replaced by the returned object so that the new Id is available.
            nota = servico.SalvaNota(Sid, nota);
            Assert.True(nota.Id > 0);

            var consultada = servico.ConsultaNotaDeDebito(Sid, nota.Id);
            Assert.Equal(cenario.Cliente.Nome, consultada.NomeDoCliente);
            // Summary rows are left out, so only the single manual item of 75 is added up.
            Assert.Equal(75M, consultada.Itens.Where(i => !i.Sumario).Sum(i => i.Valor));
            // The issue date of 2024-05-10 places the note in the May 2024 listing.
            Assert.Contains(servico.ListaNotasDeDebitoDaEmpresaNoMes(Sid, cenario.Empresa.Id, 2024, 5), n => n.Id == nota.Id);
            Assert.Single(servico.ListaNotasDeDebitoIdentificadas(Sid, new[] { nota.Id }));
            Assert.Contains(servico.ListaResumoDeNotasDeDebitos(Sid), r => r.IdEmpresa == cenario.Empresa.Id && r.Ano == 2024 && r.Mes == 5);
            Assert.Contains(servico.ListaNotasDeDebitoAFaturar(Sid, cenario.Empresa.Id), n => n.Id == nota.Id);
            Assert.Contains(descricao, servico.ListaDescricoesDeNotasDeDebitos(Sid));
            // Id -1 matches no invoice, so no notes are linked.
            Assert.Empty(servico.ListaNotasDeDebitoVinculadasAFaturas(Sid, new List<int> { -1 }));

            // Deletion takes the consulted object, not an id. After it, the lookup returns null
            // rather than raising a fault.
            servico.ExcluiNotaDeDebito(Sid, consultada);
            Assert.Null(servico.ConsultaNotaDeDebito(Sid, nota.Id));
        }

        [Fact]
        public void FolhaDeServicosSalvaConsultadaEExcluida()
        {
            string profissional = Unico("PROFISSIONAL");
            var abertura = new DateTime(2024, 6, 3);
            // Made without a contract item, the case the comment below describes.
            var folha = NovaFolha(profissional, abertura, comItemDeContrato: false);
            Assert.True(folha.Id > 0);

            var consultada = servico.ConsultaFolhaDeServicos(Sid, folha.Id);
            Assert.Equal(450M, consultada.ValorTotal);
            // Total rows are left out, leaving the two items NovaFolha added.
            Assert.Equal(2, consultada.Itens.Count(i => !i.IsTotal));
            Assert.Contains(servico.ListaFolhaDeServicosDaEmpresaNoMes(Sid, cenario.Empresa.Id, 2024, 6), f => f.Id == folha.Id);
            Assert.Contains(servico.ListaResumoDeFolhaDeServicos(Sid), r => r.IdEmpresa == cenario.Empresa.Id && r.Ano == 2024 && r.Mes == 6);
            Assert.Contains(profissional, servico.ListaProfissionais(Sid));
            // The billable id comes from the table read and its details come from the service. Its
            // value equals the sheet total and it starts out awaiting authorization.
            var faturavel = servico.ListaFaturaveisIdentificados(Sid, new[] { IdDoFaturavelDaFolha(folha.Id) }).Single();
            Assert.Equal(450M, faturavel.ValorTotal);
            Assert.Equal("Aguardando autorização", faturavel.Situacao);

            // The billable of a sheet with a client (and no contract item) leaves the billing queue with it; only an authorized one may be deleted.
            servico.AutorizaFaturamentoDeFolhaDeServicos(Sid, folha.Id);
            servico.ExcluiFolhaDeServicos(Sid, consultada);
            Assert.Null(servico.ConsultaFolhaDeServicos(Sid, folha.Id));
            Assert.Empty(servico.ListaFaturaveisIdentificados(Sid, new[] { faturavel.Id }));
        }

        [Fact]
        public void FaturamentoDeFolhaAutorizadoEDesautorizado()
        {
            // Unlike the test above, this sheet has a contract item, and it opens today.
            var folha = NovaFolha(Unico("PROFISSIONAL"), DateTime.Today);
            int idFaturavel = IdDoFaturavelDaFolha(folha.Id);

            servico.AutorizaFaturamentoDeFolhaDeServicos(Sid, folha.Id);
            Assert.Equal("Faturamento autorizado", servico.ListaFaturaveisIdentificados(Sid, new[] { idFaturavel }).Single().Situacao);
            // A second authorization is rejected with the status message, so authorizing an
            // already authorized sheet is not a no-op.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.AutorizaFaturamentoDeFolhaDeServicos(Sid, folha.Id));
            Assert.Equal("A situação atual da folha de serviços não permite esta operação!", erro.Message);

            // Revoking the authorization returns the billable to "Aguardando autorização", which
            // the next line checks.
            servico.DesautorizaFaturamentoDeFolhaDeServicos(Sid, folha.Id);
            Assert.Equal("Aguardando autorização", servico.ListaFaturaveisIdentificados(Sid, new[] { idFaturavel }).Single().Situacao);
            // Id -1 names no sheet, so the service reports it as not found.
            erro = Assert.ThrowsAny<FaultException>(() => servico.DesautorizaFaturamentoDeFolhaDeServicos(Sid, -1));
            Assert.Equal("Folha de serviços não localizada!", erro.Message);
        }

        private Obrigacao NovaObrigacao(string nome)
        {
            // A monthly recurring obligation due on day 15, starting January 2024. Its Tipo
            // "Federal" is what ListaTiposDeObrigacoes is expected to include.
            return servico.SalvaObrigacao(Sid, new Obrigacao { Nome = nome, Recorrente = true, Periodicidade = "Mensal", Dia = 15, MesInicial = 1, AnoInicial = 2024, Ativo = true, Tipo = "Federal" });
        }

        [Fact]
        public void ObrigacaoSalvaConsultadaListadaEExcluida()
        {
            string nome = Unico("DCTF");
            var obrigacao = NovaObrigacao(nome);
            Assert.True(obrigacao.Id > 0);
            Assert.Equal(nome, servico.ConsultaObrigacao(Sid, obrigacao.Id).Nome);
            Assert.Contains(servico.ListaObrigacoes(Sid), o => o.Id == obrigacao.Id);
            Assert.Contains("Federal", servico.ListaTiposDeObrigacoes(Sid));
            // Deletion takes the saved object; the check afterwards is that the obligation is
            // absent from the list.
            servico.ExcluiObrigacao(Sid, obrigacao);
            Assert.DoesNotContain(servico.ListaObrigacoes(Sid), o => o.Id == obrigacao.Id);
        }

        [Fact]
        public void ObrigacaoAtribuidaAClienteEAUsuario()
        {
            var obrigacao = NovaObrigacao(Unico("GIA"));
            // The assignment sets its own day (20) for this customer, and the read-back checks
            // that value.
            var atribuicao = servico.SalvaClienteObrigacao(Sid, new ClienteObrigacao { IdObrigacao = obrigacao.Id, IdCliente = cenario.Cliente.Id, Dia = 20, Email = "fiscal@exemplo.com.br" });
            Assert.True(atribuicao.Id > 0);
            Assert.Equal(20, servico.ConsultaClienteObrigacao(Sid, atribuicao.Id).Dia);
            Assert.Contains(servico.ListaAtribuicoes(Sid), a => a.Id == atribuicao.Id);

            // Assigns the listed assignments to user id 1; the effect is seen in IdUsuario of the
            // consulted assignment.
            servico.SalvaAtribuicoes(Sid, new List<int> { atribuicao.Id }, 1);
            Assert.Equal(1, servico.ConsultaClienteObrigacao(Sid, atribuicao.Id).IdUsuario);
        }

        [Fact]
        public void ObrigacoesAgendadasCriadasConsultadasEExcluidas()
        {
            var obrigacao = NovaObrigacao(Unico("EFD"));
            // Assigned to user 1 with no day of its own.
            servico.SalvaClienteObrigacao(Sid, new ClienteObrigacao { IdObrigacao = obrigacao.Id, IdCliente = cenario.Cliente.Id, IdUsuario = 1 });
            // January to March 2024 with a monthly obligation gives one scheduled entry per month,
            // so 3 in total, as the count below asserts.
            servico.CriaObrigacoesAgendadas(Sid, new DateTime(2024, 1, 1), new DateTime(2024, 3, 31), new List<int> { cenario.Cliente.Id });

            // The null third argument is passed with no further filter, and the results are
            // narrowed by this obligation's unique name, since other tests' schedules can fall in
            // the same period.
            var agendadas = servico.ListaObrigacoesAgendadas(Sid, new DateTime(2024, 1, 1), new DateTime(2024, 3, 31), null).Where(a => a.Nome == obrigacao.Nome).ToList();
            Assert.Equal(3, agendadas.Count);
            Assert.NotEmpty(servico.ListaResumosDeObrigacoesAgendadas(Sid));

            var agendada = servico.ConsultaObrigacaoAgendada(Sid, agendadas[0].Id);
            agendada.Observacao = "entregue";
            // The edited entry is saved whole, then read again to confirm the observation
            // persisted.
            servico.SalvaObrigacaoAgendada(Sid, agendada);
            Assert.Equal("entregue", servico.ConsultaObrigacaoAgendada(Sid, agendada.Id).Observacao);

            // Deletion takes the ids of all three entries at once.
            servico.ExcluiObrigacoesAgendadas(Sid, agendadas.Select(a => a.Id).ToList());
            Assert.DoesNotContain(servico.ListaObrigacoesAgendadas(Sid, new DateTime(2024, 1, 1), new DateTime(2024, 3, 31), null), a => a.Nome == obrigacao.Nome);

            // A per-client term whose assignment lacks its starting month is reported, not skipped.
            var porCliente = servico.SalvaObrigacao(Sid, new Obrigacao { Nome = Unico("ECD"), Recorrente = true, Periodicidade = "Mensal", Dia = 15, MesInicial = 1, AnoInicial = 2024, Ativo = true, Tipo = "Federal", PrazoPorCliente = true });
            // The assignment gives a day but no starting month, which is the case the obligation's
            // PrazoPorCliente flag makes the schedule depend on.
            servico.SalvaClienteObrigacao(Sid, new ClienteObrigacao { IdObrigacao = porCliente.Id, IdCliente = cenario.Cliente.Id, Dia = 10, IdUsuario = 1 });
            // Only the fault type is checked here, not its message.
            Assert.ThrowsAny<FaultException>(() => servico.CriaObrigacoesAgendadas(Sid, new DateTime(2024, 1, 1), new DateTime(2024, 3, 31), new List<int> { cenario.Cliente.Id }));
        }

        [Fact]
        public void ParametrosDeNotificacaoSalvosEConsultados()
        {
            string assunto = Unico("Aviso de obrigação");
            // Parameters are keyed by Tipo, and the same "Cliente" key is used to read them back.
            servico.SalvaParametrosDeNotificacaoDeObrigacoes(Sid, new ParametrosDeNotificacaoDeObrigacoesDTO { Tipo = "Cliente", NotificacaoHabilitada = true, IdContaDeEmail = 999999, Assunto = assunto, Texto = "Vence em breve" });
            var parametros = servico.ConsultaParametrosDeNotificacaoDeObrigacoes(Sid, "Cliente");
            Assert.Equal(assunto, parametros.Assunto);
            Assert.True(parametros.NotificacaoHabilitada);
            // For the log and notification listings, only a non-null result is checked.
            Assert.NotNull(servico.ListaLogsDeNotificacao(Sid));
            Assert.NotNull(servico.ListaNotificacoesDeObrigacoes(Sid, DateTime.Today, DateTime.Today.AddDays(30)));
        }

        [Fact]
        public void FilaDeFaturamentoConsultadaEFaturavelAnotado()
        {
            var folha = NovaFolha(Unico("PROFISSIONAL"), DateTime.Today);
            int idFaturavel = IdDoFaturavelDaFolha(folha.Id);

            // The due-date window reaches from 2000 to a year ahead, and
            // ConsiderarAguardandoAutorizacao includes billables not yet authorized, the state a
            // new sheet's billable has in the tests above.
            var filtro = new FiltroDeFaturaveisDTO
            {
                IdsEmpresas = new List<int> { cenario.Empresa.Id },
                IdsClientes = new List<int> { cenario.Cliente.Id },
                PeriodoDeVencimento = new PeriodoDTO { DataInicial = new DateTime(2000, 1, 1), DataFinal = DateTime.Today.AddYears(1) },
                ConsiderarAguardandoAutorizacao = true
            };
            Assert.Contains(servico.ConsultaFilaDeFaturamento(Sid, filtro).Itens, i => i.Id == idFaturavel);
            Assert.Contains(servico.ListaClientesRelacionadosAFaturaveis(Sid), c => c.Id == cenario.Cliente.Id);
            // Only a non-null result is checked for VerificaFaturavel.
            Assert.NotNull(servico.VerificaFaturavel(Sid, idFaturavel));

            servico.SalvaObservacoesDeFaturavel(Sid, idFaturavel, "Conferir horas");
            Assert.Equal("Conferir horas", servico.ConsultaObservacoesDeFaturavel(Sid, idFaturavel));

            // The full billable is fetched, one field is changed, and it is saved back through
            // SalvaFaturaveis.
            var faturavel = servico.ListaFaturaveisIdentificados(Sid, new[] { idFaturavel }).Single();
            faturavel.NomeDoDepartamento = "Compras";
            servico.SalvaFaturaveis(Sid, new List<Faturavel> { faturavel });
            Assert.Equal("Compras", servico.ListaFaturaveisIdentificados(Sid, new[] { idFaturavel }).Single().NomeDoDepartamento);

            // After deletion by id, the billable no longer appears among the identified ones.
            servico.ExcluiFaturaveis(Sid, new List<int> { idFaturavel });
            Assert.Empty(servico.ListaFaturaveisIdentificados(Sid, new[] { idFaturavel }));
        }

        [Fact]
        public void FaturavelComSituacaoSacadoEVencimentoAlterados()
        {
            var folha = NovaFolha(Unico("PROFISSIONAL"), DateTime.Today);
            int idFaturavel = IdDoFaturavelDaFolha(folha.Id);
            var ids = new List<int> { idFaturavel };

            // Three bulk changes act on the same one-item id list. The scenario's supplier is used
            // as the new payer.
            servico.AlteraSituacaoDeFaturaveis(Sid, "Faturamento autorizado", ids);
            servico.AlteraSacadoDeFaturaveis(Sid, cenario.Fornecedor.Id, ids);
            var vencimento = DateTime.Today.AddDays(45);
            servico.AlteraDataDeVencimentoDeFaturaveis(Sid, vencimento, ids);

            var faturavel = servico.ListaFaturaveisIdentificados(Sid, ids).Single();
            Assert.Equal("Faturamento autorizado", faturavel.Situacao);
            Assert.Equal(cenario.Fornecedor.Id, faturavel.IdSacado);
            // DateTime.Today has no time part, so exact equality with the stored due date is
            // expected.
            Assert.Equal(vencimento, faturavel.DataDeVencimento);
        }

        [Fact]
        public void BalancoDeFaturamentoAntecipadoConsultado()
        {
            // Filters by the scenario's company only, and the test asserts no more than a non-null
            // result.
            var balanco = servico.ConsultaBalancoDeFaturamentoAntecipado(Sid, new BalancoDeFaturamentoAntecipado.Filtro { IdsEmpresas = new List<int> { cenario.Empresa.Id } });
            Assert.NotNull(balanco);
        }

        [Fact]
        public void ReciboDeServicosSalvoConsultadoEExcluido()
        {
            var recibo = new ReciboDeServicos
            {
                DataDeEmissao = new DateTime(2024, 7, 1),
                DataDeVencimento = new DateTime(2024, 7, 31),
                IdEmpresa = cenario.Empresa.Id,
                IdCliente = cenario.Cliente.Id,
                Observacoes = Unico("RECIBO"),
                Itens = new BindingList<ReciboDeServicos.Item> { new ReciboDeServicos.Item { IdContaCredito = 1, IdUnidadeDeNegocio = 1, Descricao = "Assessoria", Valor = 200M } }
            };
            recibo = servico.SalvaReciboDeServicos(Sid, recibo);
            Assert.True(recibo.Id > 0);
            var consultado = servico.ConsultaReciboDeServicos(Sid, recibo.Id);
            // The total equals the single item's value of 200.
            Assert.Equal(200M, consultado.ValorTotal);
            Assert.Contains(servico.ListaRecibosDeServicosDaEmpresaNoMes(Sid, cenario.Empresa.Id, 2024, 7), r => r.Id == recibo.Id);
            Assert.Contains(servico.ListaResumoDeRecibosDeServicos(Sid), r => r.IdEmpresa == cenario.Empresa.Id && r.Ano == 2024 && r.Mes == 7);
            // Unlike debit notes and timesheets, receipts are deleted by id.
            servico.ExcluiReciboDeServicos(Sid, recibo.Id);
            Assert.Null(servico.ConsultaReciboDeServicos(Sid, recibo.Id));
        }

        [Fact]
        public void ReciboGeradoAPartirDeFaturavel()
        {
            // A receipt carries the payer's address, so this customer is saved with its municipality, as the program's screen saves one.
            var cliente = HostFixture.NoBanco(() =>
            {
                // Next(30, 99) picks 30 to 98, which cenario.Cnpj turns into the customer's CNPJ.
                // The Random is seeded from a new Guid's hash, so each run draws a different
                // number. Municipality 1 is set both by id and as an object with its name and
                // state.
                var clifor = new ClienteFornecedorBO { Nome = Unico("CLIENTE RECIBO"), Juridica = true, Cnpj = cenario.Cnpj(new Random(Guid.NewGuid().GetHashCode()).Next(30, 99)), Ativo = true, IsCliente = true, IdMunicipio = 1, Municipio = new MunicipioBO { Id = 1, Nome = "PORTO VELHO", SiglaDoEstado = "RO" }, FormaDeLancamentoDosRebates = Domain.constants.FormasDeLancamentoDeRebates.NaoSeAplica, IdsCategorias = new List<int>(), ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente>() };
                // The repository save runs inside an explicit transaction, committed before the
                // customer is returned for use by the service calls.
                WorkingUnit.StartTransaction();
                new BusinessObjects.repository.ClienteFornecedorRepository().SalvaClienteFornecedor(clifor);
                WorkingUnit.CommitTransaction();
                return clifor;
            });
            // The sheet bills the new customer, so the receipt generated from it can be found by
            // that customer's unique name.
            var folha = NovaFolha(Unico("PROFISSIONAL"), DateTime.Today, cliente.Id);
            int idFaturavel = IdDoFaturavelDaFolha(folha.Id);
            // Generating the receipt marks the billable "Faturado", which the next line checks.
            servico.GeraRecibosAPartirDeFaturaveis(Sid, new[] { idFaturavel });

            Assert.Equal("Faturado", servico.ListaFaturaveisIdentificados(Sid, new[] { idFaturavel }).Single().Situacao);
            // The month is today's because the sheet and its billable are dated today; Single
            // requires exactly one receipt for this customer.
            var gerado = Assert.Single(servico.ListaRecibosDeServicosDaEmpresaNoMes(Sid, cenario.Empresa.Id, DateTime.Today.Year, DateTime.Today.Month), r => r.NomeDoCliente == cliente.Nome);
            var recibo = servico.ConsultaReciboDeServicos(Sid, gerado.Id);
            Assert.Equal(cliente.Id, recibo.IdCliente);
            // The municipality name saved with the customer appears on the receipt's address.
            Assert.Equal("PORTO VELHO", recibo.EnderecoDoClienteNomeDoMunicipio);
            Assert.Equal(450M, recibo.ValorTotal);

            // Id -1 matches nothing, so 1 billable is found against 2 requested, and the message
            // reports both counts.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.GeraRecibosAPartirDeFaturaveis(Sid, new[] { idFaturavel, -1 }));
            Assert.Equal("A quantidade de faturáveis recuperada (1) não corresponde à quantidade de faturáveis selecionados (2)!", erro.Message);
        }

        [Fact]
        public void ServicosFaturadosListados()
        {
            // Covers the past month up to today, with null for the last two arguments; only a
            // non-null result is checked.
            Assert.NotNull(servico.ListaServicosFaturados(Sid, DateTime.Today.AddMonths(-1), DateTime.Today, null, null));
        }

        [Fact]
        public void RequisitosParaFaturamentoSalvosEConsultados()
        {
            // The scenario's supplier id is passed as IdCliente, and the same id reads the
            // settings back. The three flags are set to different values, so a mix-up between them
            // would show.
            servico.SalvaRequisitosParaFaturamento(Sid, new RequisitosParaFaturamentoDTO { IdCliente = cenario.Fornecedor.Id, NotaFiscalEmPdf = true, NotaFiscalEmXml = false, RequisicaoDeServicoExterno = true });
            var requisitos = servico.ConsultaRequisitosParaFaturamento(Sid, cenario.Fornecedor.Id);
            Assert.True(requisitos.NotaFiscalEmPdf);
            Assert.False(requisitos.NotaFiscalEmXml);
            Assert.True(requisitos.RequisicaoDeServicoExterno);
        }
    }
}
