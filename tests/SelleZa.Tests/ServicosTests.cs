/*
 * Exercises the service-invoice, RPS batch, service catalogue, service contract, debit-note
 * description and invoice-export operations of IServicosService end to end, through a client of
 * the running host. Each result is checked by reading it back through the service or straight from
 * the database. Every call passes the fixture's session id. Tests that count or number invoices
 * first create a company with its own series through NovaEmpresa, so their counts and sequence
 * numbers depend only on what that test saved. NovaNota and NovoContrato build minimal records and
 * return the copy the service saved, which carries the ids the server assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using BusinessObjects.repository;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.type;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>The jobs of IServicosService, through a WCF client of the running host.</summary>
    [Collection("Host")]
    public class ServicosTests
    {
        /// <summary>
        /// Shared fixture of the "Host" collection; the tests take the session id, service clients
        /// and new business units and accounts from it.
        /// </summary>
        private readonly HostFixture host;
        /// <summary>
        /// Client for the "ServicosService" endpoint. Every service call below goes through it,
        /// except the IServicosService2 calls, which open their own client.
        /// </summary>
        private readonly IServicosService servico;
        /// <summary>
        /// Purchases-and-sales scenario whose client, company and CNPJ helper the records below
        /// refer to.
        /// </summary>
        private readonly CenarioDeComprasEVendas cenario;

        /// <summary>
        /// xUnit builds a new instance for each test, so the client and scenario are fetched again
        /// per test while the fixture itself is shared across the collection.
        /// </summary>
        public ServicosTests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IServicosService>("ServicosService");
            cenario = CenarioDeComprasEVendas.Do(host);
        }

        /// <summary>
        /// Session id passed as the first argument of every service call.
        /// </summary>
        private string Sid
        {
            get { return host.SessionId; }
        }

        /// <summary>
        /// Appends the first eight of the 32 hex digits of a new GUID, so prefix "CT" gives "CT "
        /// followed by eight hex digits. Tests rely on this to pick their own rows out of shared
        /// tables with First, Single or Contains.
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>A company of its own, with a service-invoice series, so its invoice and batch counters start at zero.</summary>
        private EmpresaBO NovaEmpresa()
        {
            // The unique name is the key by which the saved company is read back below.
            string nome = Unico("EMPRESA SERVICOS");
            // Six hex digits from a fresh GUID give the company a series no other test uses, so
            // invoice numbering under it starts fresh.
            string serie = Guid.NewGuid().ToString("N").Substring(0, 6);
            // Saves the company inside a transaction of its own; the object the lambda returns is
            // discarded.
            HostFixture.NoBanco(() =>
            {
                // Cnpj receives 20 plus a value from 0 to 69, an argument between 20 and 89; the
                // address list is set empty.
                var empresa = new EmpresaBO { Nome = nome, RazaoSocial = nome, CnpjCpf = cenario.Cnpj(20 + new Random().Next(70)), Ativa = true, Natureza = "Jurídica", SerieNFServicos = serie, Enderecos = new ExtendedBindingList<EmpresaBO.Endereco>() };
                WorkingUnit.StartTransaction();
                new EmpresaRepository().SalvaEmpresa(empresa);
                WorkingUnit.CommitTransaction();
                return empresa;
            });
            // Reads the company back by name so the caller gets the stored record with its Id;
            // First finds the one saved above because the name is unique.
            return HostFixture.NoBanco(() => new EmpresaRepository().ListaEmpresas().First(e => e.Nome == nome));
        }

        /// <summary>
        /// Builds the smallest invoice the tests need: one item of quantity 1 whose unit price and
        /// value equal the total, gross equal to net, and empty tax and receipt lists. With valor
        /// 1000 the item, gross and net totals are all 1000.
        /// </summary>
        private NotaFiscalDeServicos NovaNota(EmpresaBO empresa, DateTime emissao, decimal valor)
        {
            var nota = new NotaFiscalDeServicos
            {
                IdEmpresa = empresa.Id,
                IdCliente = cenario.Cliente.Id,
                NomeDoCliente = cenario.Cliente.Nome,
                Serie = empresa.SerieNFServicos,
                DataDeEmissao = emissao,
                ValorTotalBruto = valor,
                ValorTotalLiquido = valor,
                DiscriminacaoDosServicos = "Consultoria",
                Itens = new BindingList<ItemDeNotaFiscalDeServicosEntity> { new ItemDeNotaFiscalDeServicosEntity { Descricao = "Consultoria", Quantidade = 1M, ValorUnitario = valor, Valor = valor } },
                Impostos = new BindingList<ImpostoSobreNotaFiscal>(),
                Receitas = new ExtendedBindingList<NotaFiscalDeServicos.Receita>()
            };
            // Returns the service's saved copy, not the local object, so callers see the Id, RPS
            // number and crop year the service assigned.
            return servico.SalvaRPS(Sid, nota);
        }

        [Fact]
        public void RPSEmitidoConsultadoListadoERegistrado()
        {
            var empresa = NovaEmpresa();
            var emissao = new DateTime(2024, 3, 15);
            var nota = NovaNota(empresa, emissao, 1000M);
            Assert.True(nota.Id > 0);
            // The first RPS of a fresh series is numbered 1, and the next, saved for the following
            // day, is numbered 2.
            Assert.Equal(1, nota.NumeroDoRPS);
            // The crop year is filled in by the service; the invoice sent none.
            Assert.True(nota.IdAnoAgricola > 0);
            Assert.Equal(2, NovaNota(empresa, emissao.AddDays(1), 500M).NumeroDoRPS);

            var consultada = servico.ConsultaNota(Sid, nota.Id);
            Assert.Equal(empresa.Nome, consultada.NomeDaEmpresa);
            // Single also proves the invoice read back kept exactly its one item, of 1000.
            Assert.Equal(1000M, Assert.Single(consultada.Itens).Valor);
            // a tax row of another invoice type with the same invoice id survives saving this note's taxes
            int idDeOutroTipo = HostFixture.NoBancoComTransacao(db => HostFixture.Insere(db, new ImpostoSobreNotaFiscal { TipoDeNota = "Mercadorias", IdNota = nota.Id, IdImposto = HostFixture.Insere(db, new Imposto { Nome = Unico("ICMS"), IdEmpresa = empresa.Id, Ativo = true }).Id }).Id);
            // Saves again the invoice as read back, with its own tax list, so the service rewrites
            // this invoice's taxes.
            servico.SalvaRPS(Sid, consultada);
            // Looks for the other type's row by its Id straight in the table.
            Assert.True(HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<ImpostoSobreNotaFiscal>().Any(i => i.Id == idDeOutroTipo)));
            // Both invoices, of 15 and 16 March 2024, fall in the month asked for; the count of 2
            // is exact only because the company is new.
            Assert.Equal(2, servico.ListaNotasDaEmpresaNoMes(Sid, empresa.Id, 2024, 3).Count);
            Assert.Single(servico.ListaNotasIdentificadas(Sid, new[] { nota.Id }));
            // The summary must contain a row for this company, year 2024 and month 3.
            Assert.Contains(servico.ListaResumoDeNotasFiscaisDeServicos(Sid), r => r.IdEmpresa == empresa.Id && r.Ano == 2024 && r.Mes == 3);
            // Id -1 matches no invoice, so nothing is returned as linked to a fatura.
            Assert.Empty(servico.ListaNotasVinculadasAFaturas(Sid, new[] { -1 }));

            // Sets the reference date to 1 April for this invoice, and the next line confirms it
            // on a fresh read.
            servico.AlteraDataDeReferenciaDeNotaFiscalDeServicos(Sid, new[] { nota.Id }, new DateTime(2024, 4, 1));
            Assert.Equal(new DateTime(2024, 4, 1), servico.ConsultaNota(Sid, nota.Id).DataDeReferencia);

            // A recipient address unique to this run.
            string email = Unico("cliente") + "@exemplo.com.br";
            servico.RegistraEnvioDeNFesPorEmail(Sid, new List<SolicitacaoDeEnvioDeNFePorEmailDTO> { new SolicitacaoDeEnvioDeNFePorEmailDTO { IdNota = nota.Id, IdCliente = cenario.Cliente.Id, Destinatarios = email, AtualizarCadastroDoCliente = false } }, empresa.Id);
            // The sending is checked through the transaction log kept under "NOTAS FISCAIS DE
            // SERVIÇOS" for the invoice id, which must hold an "ENVIO POR E-MAIL" entry.
            var envios = HostFixture.NoBanco(() => new TransacaoRealizadaRepository().Lista("NOTAS FISCAIS DE SERVIÇOS", nota.Id));
            Assert.Contains(envios, t => t.Transacao == "ENVIO POR E-MAIL");
        }

        [Fact]
        public void NotaSemFaturaCancelada()
        {
            var empresa = NovaEmpresa();
            var nota = NovaNota(empresa, DateTime.Today, 300M);
            // Completes without a fault for an invoice that no fatura holds, before the
            // cancellation itself.
            servico.VerificaCondicoesParaCancelamentoDeNota(Sid, nota);
            var cancelada = servico.CancelaNota(Sid, nota);
            // The cancellation date is today both on the returned copy and on a fresh read.
            Assert.Equal(DateTime.Today, cancelada.DataDoCancelamento);
            Assert.Equal(DateTime.Today, servico.ConsultaNota(Sid, nota.Id).DataDoCancelamento);
        }

        [Fact]
        public void LoteDeRPSEnviadoConsultadoEAtualizado()
        {
            var empresa = NovaEmpresa();
            var nota = NovaNota(empresa, DateTime.Today, 800M);
            // A fresh company has no batch yet, so its last batch number reads 0, and 1 is the
            // number the test gives its first batch.
            Assert.Equal(0, servico.ConsultaNumeroDoUltimoLote(Sid, empresa.Id));

            // The batch carries the invoice as read back from the service, with Situacao 1 and
            // received today.
            var lote = new LoteDeRPS { IdEmpresa = empresa.Id, NumeroDoLote = 1, DataRecebimento = DateTime.Today, Situacao = 1, Notas = new BindingList<NotaFiscalDeServicos> { servico.ConsultaNota(Sid, nota.Id) } };
            lote = servico.RegistraEnvioDeLoteDeRPS(Sid, lote);
            Assert.True(lote.Id > 0);
            // Registering the batch raises the company's last batch number to 1, and the batch is
            // found in today's period.
            Assert.Equal(1, servico.ConsultaNumeroDoUltimoLote(Sid, empresa.Id));
            Assert.Contains(servico.ListaLotesDeRPSDoPeriodo(Sid, DateTime.Today, DateTime.Today), l => l.Id == lote.Id);

            var consultado = servico.ConsultaLoteDeRPS(Sid, lote.Id);
            // The batch read back holds exactly the one invoice sent.
            Assert.Equal(nota.Id, Assert.Single(consultado.Notas).Id);
            // Situacao 3 and a protocol number are written back through AtualizaLoteDeRPS, then
            // confirmed on the returned copy and on a new read.
            consultado.Situacao = 3;
            consultado.NumeroProtocolo = "PROT1";
            var atualizado = servico.AtualizaLoteDeRPS(Sid, consultado);
            Assert.Equal(3, atualizado.Situacao);
            Assert.Equal("PROT1", servico.ConsultaLoteDeRPS(Sid, lote.Id).NumeroProtocolo);
            // The invoice now records the number of the batch that carried it.
            Assert.Equal(1, servico.ConsultaNota(Sid, nota.Id).NumeroDoLoteDeRPS);
        }

        [Fact]
        public void ServicoSalvoConsultadoListadoEExcluido()
        {
            string nome = Unico("SERVICO");
            // A catalogue service with unit value 12.5, checked by name on read-back and by value
            // in the listing.
            var salvo = servico.SalvaServico(Sid, new Servico { Nome = nome, Ativo = true, ValorUnitario = 12.5M });
            Assert.True(salvo.Id > 0);
            Assert.Equal(nome, servico.ConsultaServico(Sid, salvo.Id).Nome);
            Assert.Contains(servico.ListaServicos(Sid), s => s.Id == salvo.Id && s.ValorUnitario == 12.5M);
            servico.ExcluiServico(Sid, salvo);
            // After deletion ConsultaServico returns null rather than faulting.
            Assert.Null(servico.ConsultaServico(Sid, salvo.Id));
        }

        [Fact]
        public void NotaSemFaturaEstaEntreOsServicosAFaturarAteSerCancelada()
        {
            // A new invoice of 700 that no fatura holds.
            var nota = NovaNota(NovaEmpresa(), DateTime.Today, 700M);
            // Single with a predicate requires exactly one pending entry for this invoice, and its
            // amount to bill is the full 700.
            var pendente = Assert.Single(servico.ListaServicosAFaturar(Sid, cenario.Cliente.Id), s => s.Origem == "NOTA FISCAL DE SERVIÇOS" && s.IdOrigem == nota.Id);
            Assert.Equal(700M, pendente.ValorAFaturar);
            // With no client filter the invoice is still listed.
            Assert.Contains(servico.ListaServicosAFaturar(Sid, null), s => s.Origem == "NOTA FISCAL DE SERVIÇOS" && s.IdOrigem == nota.Id);
            // Cancelling takes the invoice off the list of services to bill.
            servico.CancelaNota(Sid, nota);
            Assert.DoesNotContain(servico.ListaServicosAFaturar(Sid, cenario.Cliente.Id), s => s.Origem == "NOTA FISCAL DE SERVIÇOS" && s.IdOrigem == nota.Id);
        }

        [Fact]
        public void DescricaoParaNotaDeDebitoSalvaConsultadaEExcluida()
        {
            string nome = Unico("DESPESA");
            // A debit-note description saved, read back by name and found in the listing.
            var salva = servico.SalvaDescricaoParaNotaDeDebito(Sid, new DescricaoParaNotaDeDebito { Nome = nome, Ativo = true });
            Assert.True(salva.Id > 0);
            Assert.Equal(nome, servico.ConsultaDescricaoParaNotaDeDebito(Sid, salva.Id).Nome);
            Assert.Contains(servico.ListaDescricoesParaNotasDeDebito(Sid), d => d.Id == salva.Id);
            // After deletion the description no longer appears in the list.
            servico.ExcluiDescricaoParaNotaDeDebito(Sid, salva);
            Assert.DoesNotContain(servico.ListaDescricoesParaNotasDeDebito(Sid), d => d.Id == salva.Id);
        }

        /// <summary>
        /// Builds a one-year contract for the scenario's company and client with one item of 100
        /// and a single instalment of 100 due today, awaiting authorization, and returns the saved
        /// copy. Itens is added to without being assigned, so the contract's own list is used.
        /// </summary>
        private ContratoDeServicos NovoContrato(string numero, int idServico)
        {
            var contrato = new ContratoDeServicos
            {
                Ativo = true,
                NumeroContrato = numero,
                DataContratacao = DateTime.Today,
                DataInicio = DateTime.Today,
                DataTermino = DateTime.Today.AddYears(1),
                IdEmpresa = cenario.Empresa.Id,
                IdUnidadeDeNegocio = 1,
                IdCliente = cenario.Cliente.Id,
                NomeDoProjeto = "Projeto " + numero,
                SituacaoDoProjeto = "Em andamento",
                NomeDoIndiceDeReajuste = "IGPM",
                FormaDeCobranca = "Mensal",
                FormaDeRemuneracao = "Apuração mensal"
            };
            // The item's remuneration form "Apuração mensal" is the one the variable-remuneration
            // listing must show for this client; ParcelasExcluidas is set empty.
            contrato.Itens.Add(new ContratoDeServicos.Item { IdServico = idServico, DescricaoParaNF = "Assessoria", FormaDeRemuneracao = "Apuração mensal", ValorTotal = 100M, DiaDeVencimento = 10, IdSacado = cenario.Cliente.Id, IdContaDeReceita = 1, Parcelas = new List<ContratoDeServicos.Parcela> { new ContratoDeServicos.Parcela { DataDeVencimento = DateTime.Today, Valor = 100M, Situacao = "Aguardando autorização", IdSacado = cenario.Cliente.Id } }, ParcelasExcluidas = new List<ContratoDeServicos.Parcela>() });
            return servico.SalvaContrato(Sid, contrato);
        }

        [Fact]
        public void ContratoSalvoConsultadoListadoEExcluido()
        {
            // A new service of its own for the contract item.
            var serv = servico.SalvaServico(Sid, new Servico { Nome = Unico("SERVICO"), Ativo = true, ValorUnitario = 100M });
            string numero = Unico("CT");
            var contrato = NovoContrato(numero, serv.Id);
            Assert.True(contrato.Id > 0);

            // The contract read back carries its item, and through it the instalment with its
            // assigned Id.
            var consultado = servico.ConsultaContrato(Sid, contrato.Id);
            Assert.Equal(numero, consultado.NumeroContrato);
            Assert.Equal("Assessoria", Assert.Single(consultado.Itens).DescricaoParaNF);
            // With flags true, false the listing includes this active contract; with false, true
            // it does not.
            Assert.Contains(servico.ListaContratos(Sid, true, false), c => c.Id == contrato.Id);
            Assert.DoesNotContain(servico.ListaContratos(Sid, false, true), c => c.Id == contrato.Id);
            Assert.Contains(servico.ListaContratosDeServicos(Sid, true, true), c => c.Id == contrato.Id);
            Assert.Contains(servico.ListaContratosAtivos(Sid), c => c.Id == contrato.Id);
            Assert.Contains(servico.ListaItensDeContratosComRemuneracaoVariavel(Sid, cenario.Cliente.Id), i => i.IdContrato == contrato.Id);
            // The index and project status given in NovoContrato must appear in their lists of
            // values.
            Assert.Contains("IGPM", servico.ListaIndicesDeReajustesDeContratos(Sid));
            Assert.Contains("Em andamento", servico.ListaSituacoesDeProjetos(Sid));

            // The instalment id is taken before deletion so it can be looked up after.
            int idParcela = consultado.Itens.Single().Parcelas.Single().Id;
            servico.ExcluiContrato(Sid, consultado);
            Assert.Null(servico.ConsultaContrato(Sid, contrato.Id));
            // After the contract is deleted, IServicosService2 no longer finds its instalment
            // among the billable items.
            Assert.Empty(host.Cliente<IServicosService2>("ServicosService2").ListaFaturaveisIdentificados(Sid, new[] { idParcela }));
            // Deleting the same contract again faults with the not-found message.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiContrato(Sid, consultado));
            Assert.Equal("Contrato não encontrado!", erro.Message);
        }

        [Fact]
        public void FaturamentoPorContratoSomaAsParcelasEmitidas()
        {
            var serv = servico.SalvaServico(Sid, new Servico { Nome = Unico("SERVICO"), Ativo = true, ValorUnitario = 500M });
            var vencimento = new DateTime(2023, 11, 10);
            // Contract with a fixed-value item of 500 and one instalment of 500 due 10 November
            // 2023, already authorized for billing.
            var contrato = new ContratoDeServicos { Ativo = true, NumeroContrato = Unico("CT"), DataContratacao = vencimento, DataInicio = vencimento, DataTermino = vencimento.AddYears(1), IdEmpresa = cenario.Empresa.Id, IdUnidadeDeNegocio = 1, IdCliente = cenario.Cliente.Id, FormaDeCobranca = "Mensal", FormaDeRemuneracao = "Valor fixo" };
            contrato.Itens.Add(new ContratoDeServicos.Item { IdServico = serv.Id, DescricaoParaNF = "Manutenção", FormaDeRemuneracao = "Valor fixo", ValorTotal = 500M, DiaDeVencimento = 10, IdSacado = cenario.Cliente.Id, IdContaDeReceita = 1, ParcelasExcluidas = new List<ContratoDeServicos.Parcela>(), Parcelas = new List<ContratoDeServicos.Parcela> { new ContratoDeServicos.Parcela { DataDeVencimento = vencimento, Valor = 500M, Situacao = "Faturamento autorizado", IdSacado = cenario.Cliente.Id } } });
            // Read back so the item and instalment carry their ids.
            contrato = servico.ConsultaContrato(Sid, servico.SalvaContrato(Sid, contrato).Id);
            var parcela = contrato.Itens.Single().Parcelas.Single();
            // Before any invoice the contract has no billing for that day.
            Assert.DoesNotContain(servico.ListaFaturamentoPorContrato(Sid, vencimento, vencimento), f => f.IdContrato == contrato.Id);

            var empresa = NovaEmpresa();
            // The invoice item refers to the contract and, through IdFaturavel, to the instalment.
            var nota = new NotaFiscalDeServicos
            {
                IdEmpresa = empresa.Id, IdCliente = cenario.Cliente.Id, NomeDoCliente = cenario.Cliente.Nome, Serie = empresa.SerieNFServicos, DataDeEmissao = vencimento, ValorTotalBruto = 500M, ValorTotalLiquido = 500M,
                Itens = new BindingList<ItemDeNotaFiscalDeServicosEntity> { new ItemDeNotaFiscalDeServicosEntity { IdServico = serv.Id, IdContrato = contrato.Id, IdFaturavel = parcela.Id, Descricao = "Manutenção", Quantidade = 1M, ValorUnitario = 500M, Valor = 500M } },
                Impostos = new BindingList<ImpostoSobreNotaFiscal>(),
                Receitas = new ExtendedBindingList<NotaFiscalDeServicos.Receita>()
            };
            servico.SalvaRPS(Sid, nota);
            // Once the invoice is saved the contract shows exactly one billing entry for the day,
            // of 500.
            Assert.Equal(500M, Assert.Single(servico.ListaFaturamentoPorContrato(Sid, vencimento, vencimento), f => f.IdContrato == contrato.Id).ValorFaturado);
        }

        [Fact]
        public void ExportacaoDeNotasRegistradaListadaEExcluida()
        {
            var empresa = NovaEmpresa();
            // Registers a March 2024 export for a new company with 2 invoices totalling 1500.
            var exportacao = servico.SalvaExportacaoDeNotasFiscaisDeServicos(Sid, new ExportacaoDeNotasFiscaisDeServicos { IdEmpresa = empresa.Id, DataDeRealizacao = DateTime.Today, AnoDeReferencia = 2024, MesDeReferencia = 3, SistemaDeContabilidade = "CORDILHEIRA", NumeroDeNotas = 2, ValorTotal = 1500M });
            Assert.True(exportacao.Id > 0);
            // The list holds just this export because the company is new; the same list is then
            // passed to the deletion.
            var lista = servico.ListaExportacoesDeNotasFiscaisDeServicos(Sid, empresa.Id).ToList();
            Assert.Equal(1500M, Assert.Single(lista).ValorTotal);
            servico.ExcluiExportacaoDeNotasFiscaisDeServicos(Sid, lista);
            Assert.Empty(servico.ListaExportacoesDeNotasFiscaisDeServicos(Sid, empresa.Id));

            // Exporting to an unsupported system faults; the message shows the given name in upper
            // case.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExportaNotasFiscaisDeServicos(Sid, new ExportacaoDeNotasFiscaisDeServicos { IdEmpresa = empresa.Id, SistemaDeContabilidade = "dominio", AnoDeReferencia = 2024, MesDeReferencia = 3 }));
            Assert.Equal("Atualmente não há suporte a exportação de notas fiscais de serviços para o sistema DOMINIO. O suporte existente cobre apenas os lançamentos contábeis!", erro.Message);
        }

        [Fact]
        public void TabelasDeTributacaoMunicipalListadas()
        {
            // Only checks that each municipal-tax table can be listed.
            Assert.NotNull(servico.ListaRegimesDeTributacaoMunicipal(Sid));
            Assert.NotNull(servico.ListaNaturezasTributacaoMunicipal(Sid));
            Assert.NotNull(servico.ListaServicosISS(Sid));
        }
    }
}
