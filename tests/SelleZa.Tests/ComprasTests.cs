/*
 * Exercises the purchasing WCF service end to end against the shared host. It covers requisitions,
 * purchase orders and their form, invoice import from an NF-e sample, payables posting and a set
 * of lookups. CenarioDeComprasEVendas is built once per test run, behind a lock. It supplies the
 * company, supplier, customer, stock item and crop year that most tests point their rows at. It
 * also hands out run-unique numbers, so tests can run in parallel against the same database. Tests
 * create what they need through helpers such as NovaOrdem, OrdemPeloFormulario and NotaImportada.
 * They then read it back through the service and, where the service allows it, delete it and check
 * that it is gone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.bo;
using Domain.constants;
using Domain.dto;
using Domain.entity;
using Domain.service;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>
    /// The rows the purchasing and sales jobs rest on (company, supplier, customer, stock item, crop year),
    /// made once per run with the program's own repositories, under names and CNPJs of this run.
    /// </summary>
    public class CenarioDeComprasEVendas
    {
        /// <summary>
        /// Seeded from a GUID hash so each run draws a different Execucao and starting number. It
        /// is also the lock object of Do.
        /// </summary>
        private static readonly Random Sorteio = new Random(Guid.NewGuid().GetHashCode());
        /// <summary>
        /// The single instance of the run, made on the first call to Do.
        /// </summary>
        private static CenarioDeComprasEVendas unico;
        /// <summary>
        /// Starting point of NovoNumero. After the constructor it is changed only through
        /// Interlocked.
        /// </summary>
        private int proximoNumero;

        /// <summary>
        /// Runs before the constructor body. Do constructs only inside the lock, so the shared
        /// Random is not used by two threads here. The range 0 to 1,999,999,999 fits the ten-digit
        /// field of Cnpj.
        /// </summary>
        public readonly int Execucao = Sorteio.Next(0, 2000000000);
        public readonly EmpresaBO Empresa;
        public readonly ClienteFornecedorBO Fornecedor;
        public readonly ClienteFornecedorBO Cliente;
        public readonly int IdItem;
        public readonly int IdAnoAgricola;

        /// <summary>
        /// host is not read. Every caller gets the first instance made, which is built lazily under
        /// the lock on Sorteio.
        /// </summary>
        public static CenarioDeComprasEVendas Do(HostFixture host)
        {
            lock (Sorteio)
            {
                return unico ?? (unico = new CenarioDeComprasEVendas());
            }
        }

        private CenarioDeComprasEVendas()
        {
            // For example, a draw of 123456 makes the first NovoNumero return 123457.
            proximoNumero = Sorteio.Next(100000, 900000000);
            HostFixture.NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                var empresa = new EmpresaBO { Nome = "EMPRESA " + Execucao, RazaoSocial = "EMPRESA TESTE " + Execucao, CnpjCpf = Cnpj(9), Ativa = true, Natureza = "Jurídica", Enderecos = new Domain.type.ExtendedBindingList<EmpresaBO.Endereco>() };
                new EmpresaRepository().SalvaEmpresa(empresa);
                WorkingUnit.CommitTransaction();
                return empresa;
            });
            // The company is looked up in ListaEmpresas by the name built from Execucao, so
            // Empresa holds the row as the repository lists it.
            Empresa = HostFixture.NoBanco(() => new EmpresaRepository().ListaEmpresas().First(e => e.Nome == "EMPRESA " + Execucao));
            // Roles 1 and 2 in Cnpj keep the supplier and customer CNPJs apart from each other and
            // from the company's role 9.
            Fornecedor = HostFixture.NoBanco(() => NovoClienteFornecedor("FORNECEDOR", Cnpj(1), false, true));
            Cliente = HostFixture.NoBanco(() => NovoClienteFornecedor("CLIENTE", Cnpj(2), true, false));
            // The stock item goes into the group of the stock scenario.
            int idGrupo = CenarioDeEstoques.Do(null).IdGrupo;
            IdItem = HostFixture.NoBanco(() => NovoItem("INSUMO " + Execucao, idGrupo));
            IdAnoAgricola = AnoAgricola(DateTime.Today);
        }

        /// <summary>The crop year starting in the year of the date, made if missing (in a transaction of its own).</summary>
        public static int AnoAgricola(DateTime data)
        {
            return HostFixture.NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                int id = new AnoAgricolaRepository().ConsultaOuCriaAno(data).Id;
                WorkingUnit.CommitTransaction();
                return id;
            });
        }

        public string Cnpj(int papel)
        {
            // For example, Execucao 42 and papel 9 give "0000000042" + "09" + "01" =
            // "00000000420901", 14 digits like a CNPJ. Another run draws other leading digits.
            return string.Format("{0:D10}{1:D2}01", Execucao, papel);
        }

        /// <summary>A number no other test of this run uses (invoice numbers, order numbers).</summary>
        public int NovoNumero()
        {
            // An atomic increment, so tests running in parallel each get a distinct value even
            // though they share this instance.
            return Interlocked.Increment(ref proximoNumero);
        }

        private ClienteFornecedorBO NovoClienteFornecedor(string nome, string cnpj, bool cliente, bool fornecedor)
        {
            // The name carries the CNPJ, so it is unique per run and role. The DORNEVO lookups
            // search the supplier by this name.
            var clifor = new ClienteFornecedorBO
            {
                Nome = nome + " " + cnpj,
                Juridica = true,
                Cnpj = cnpj,
                Ativo = true,
                IsCliente = cliente,
                IsFornecedor = fornecedor,
                IdMunicipio = 1,
                FormaDeLancamentoDosRebates = FormasDeLancamentoDeRebates.NaoSeAplica,
                IdsCategorias = new List<int>(),
                ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente>()
            };
            // Each row is committed in a transaction of its own, so it exists before any service
            // call reads it.
            WorkingUnit.StartTransaction();
            new ClienteFornecedorRepository().SalvaClienteFornecedor(clifor);
            WorkingUnit.CommitTransaction();
            return clifor;
        }

        private static int NovoItem(string nome, int idGrupo)
        {
            var item = new ItemDeEstoqueBO { Nome = nome, Ativo = true, IdGrupo = idGrupo, IdUnidade = 1, IdTipo = 1 };
            WorkingUnit.StartTransaction();
            new ItemDeEstoqueRepository().SalvaItem(item);
            WorkingUnit.CommitTransaction();
            // The id is read from the saved object after the save.
            return item.Id;
        }
    }

    /// <summary>The purchasing jobs of IComprasService, through a WCF client of the running host.</summary>
    [Collection("Host")]
    public class ComprasTests
    {
        private readonly HostFixture host;
        private readonly IComprasService servico;
        private readonly CenarioDeComprasEVendas cenario;

        public ComprasTests(HostFixture host)
        {
            this.host = host;
            // Each test instance gets its own WCF client, while the scenario's rows are shared by
            // all of them.
            servico = host.Cliente<IComprasService>("ComprasService");
            cenario = CenarioDeComprasEVendas.Do(host);
        }

        private string Sid
        {
            get { return host.SessionId; }
        }

        private OrdemDeCompra NovaOrdem(string titulo)
        {
            // A header-only order with status Nova and totals of 150, but no item lines. Used
            // where only the order itself matters.
            return servico.SalvaOrdemDeCompra(Sid, new OrdemDeCompra
            {
                IdEmpresa = cenario.Empresa.Id,
                IdFornecedor = cenario.Fornecedor.Id,
                DataDeElaboracao = DateTime.Today,
                Titulo = titulo,
                Situacao = (int)OrdemDeCompraBO.Situacoes.Nova,
                IdMoeda = 1,
                QuantidadeDeItens = 1,
                Total = 150M,
                ValorBruto = 150M
            });
        }

        [Fact]
        public void RequisicaoDeCompraESeusItensSaoSalvosConsultadosEExcluidos()
        {
            string titulo = "REQUISICAO " + cenario.NovoNumero();
            var requisicao = new RequisicaoDeCompra
            {
                IdEmpresa = cenario.Empresa.Id,
                IdUsuario = 1,
                Data = DateTime.Today,
                Titulo = titulo,
                Situacao = "Aprovada",
                Itens = new BindingList<ItemDeRequisicaoDeCompra>
                {
                    new ItemDeRequisicaoDeCompra { IdItemDeEstoque = cenario.IdItem, NomeDoItem = "INSUMO", Quantidade = 12M, IdUnidadeDeMedida = 1, Prioridade = "Normal" }
                }
            };

            // The service fills NomeDoUsuario and NomeDaEmpresa from IdUsuario 1 and the company
            // id, as the asserts check.
            var salva = servico.SalvaRequisicaoDeCompra(Sid, requisicao, "INCLUSÃO");
            Assert.True(salva.Id > 0);
            Assert.Equal("ADMIN", salva.NomeDoUsuario);
            Assert.Equal(cenario.Empresa.Nome, salva.NomeDaEmpresa);

            var consultada = servico.ConsultaRequisicaoDeCompra(Sid, salva.Id);
            Assert.Equal(titulo, consultada.Titulo);
            var item = Assert.Single(servico.ListaItensDaRequisicao(Sid, salva.Id));
            Assert.Equal(12M, item.Quantidade);

            var emAberto = servico.ListaRequisicoesDeComprasEmAberto(Sid, cenario.Empresa.Id);
            // The approved requisition must show in the open list with its single item loaded.
            Assert.Contains(emAberto, r => r.Id == salva.Id && r.Itens.Count == 1);

            // A second item is added on its own. ExcluiItemDeRequisicao returns true when it
            // deletes it, leaving one item again.
            var segundo = servico.SalvaItemDeRequisicao(Sid, new ItemDeRequisicaoDeCompra { IdRequisicaoDeCompra = salva.Id, NomeDoItem = "OUTRO", Quantidade = 3M, IdUnidadeDeMedida = 1 });
            Assert.Equal(2, servico.ListaItensDaRequisicao(Sid, salva.Id).Count());
            Assert.True(servico.ExcluiItemDeRequisicao(Sid, segundo));
            Assert.Single(servico.ListaItensDaRequisicao(Sid, salva.Id));

            // The last item is deleted first, then the requisition. After that, the query for its
            // id returns null.
            servico.ExcluiItemDeRequisicao(Sid, servico.ListaItensDaRequisicao(Sid, salva.Id).Single());
            servico.ExcluiRequisicaoDeCompra(Sid, servico.ConsultaRequisicaoDeCompra(Sid, salva.Id));
            Assert.Null(servico.ConsultaRequisicaoDeCompra(Sid, salva.Id));
        }

        [Fact]
        public void OrdemDeCompraSalvaEConsultadaEExcluida()
        {
            string titulo = "ORDEM " + cenario.NovoNumero();
            var ordem = NovaOrdem(titulo);
            Assert.True(ordem.Id > 0);

            var consultada = servico.ConsultaOrdemDeCompra(Sid, ordem.Id);
            Assert.Equal(titulo, consultada.Titulo);
            Assert.Equal(cenario.Fornecedor.Id, consultada.IdFornecedor);

            servico.ExcluiOrdemDeCompra(Sid, ordem.Id);
            // A second delete of the same order fails with a FaultException whose message carries
            // the id.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiOrdemDeCompra(Sid, ordem.Id));
            Assert.Equal(string.Format("Ordem {0} não encontrada!", ordem.Id), erro.Message);
        }

        [Fact]
        public void OrdemDeCompraEAprovadaCanceladaReabertaEPaga()
        {
            var ordem = NovaOrdem("FLUXO " + cenario.NovoNumero());

            servico.AprovaOrdensDeCompra(Sid, new[] { ordem.Id });
            Assert.Equal((int)OrdemDeCompraBO.Situacoes.Aprovada, servico.ConsultaOrdemDeCompra(Sid, ordem.Id).Situacao);
            servico.CancelaOrdemDeCompra(Sid, ordem.Id);
            Assert.Equal((int)OrdemDeCompraBO.Situacoes.Cancelada, servico.ConsultaOrdemDeCompra(Sid, ordem.Id).Situacao);
            // Undoing the cancellation brings the order back to Nova, not to the Aprovada it held
            // before.
            servico.DesfazCancelamentoDeOrdemDeCompra(Sid, ordem.Id);
            Assert.Equal((int)OrdemDeCompraBO.Situacoes.Nova, servico.ConsultaOrdemDeCompra(Sid, ordem.Id).Situacao);

            // The same call sets and clears the paid flag, depending on its boolean.
            servico.RegistraPagamentoDeOrdemDeCompra(Sid, ordem.Id, true);
            Assert.True(servico.ConsultaOrdemDeCompra(Sid, ordem.Id).Paga);
            servico.RegistraPagamentoDeOrdemDeCompra(Sid, ordem.Id, false);
            Assert.False(servico.ConsultaOrdemDeCompra(Sid, ordem.Id).Paga);
        }

        /// <summary>A purchase order with one stock item line and one instalment, through the order form.</summary>
        private EditaOrdemDeCompraDTO.OrdemDeCompraDTO OrdemPeloFormulario(string titulo, decimal quantidade, decimal preco, bool aprovar)
        {
            // Id 0 loads an empty form, so the fields the form supplies itself come from the
            // service. The test fills the rest.
            var formulario = servico.CarregaFormularioDeOrdemDeCompra(Sid, 0).OrdemDeCompra;
            formulario.IdEmpresa = cenario.Empresa.Id;
            formulario.IdFornecedor = cenario.Fornecedor.Id;
            formulario.Data = DateTime.Today;
            formulario.Titulo = titulo;
            formulario.IdMoeda = 1;
            // The total, the line values and the single instalment all equal quantidade * preco,
            // for example 10 × 15 = 150, so the form's amounts agree.
            formulario.Total = quantidade * preco;
            formulario.Aprovar = aprovar;
            formulario.Itens = new List<EditaOrdemDeCompraDTO.ItemDeOrdemDeCompraDTO>
            {
                new EditaOrdemDeCompraDTO.ItemDeOrdemDeCompraDTO
                {
                    // State NEW marks the line as one to insert. The empty requisition list means
                    // the line is not tied to a requisition.
                    IdItemDeEstoque = cenario.IdItem, NomeDoItem = "INSUMO", Quantidade = quantidade, IdUnidadeDeMedida = 2, PrecoUnitario = preco,
                    ValorBruto = quantidade * preco, ValorDaCompra = quantidade * preco, Prioridade = "Normal", Destino = "Estoque",
                    State = Domain.type.State.NEW, ItensDeRequisicoes = new List<ItemDeRequisicaoDeCompra>()
                }
            };
            formulario.Parcelas = new List<EditaOrdemDeCompraDTO.ParcelaDTO>
            {
                new EditaOrdemDeCompraDTO.ParcelaDTO { NumeroParcela = 1, DataVencimento = DateTime.Today.AddDays(30), Valor = quantidade * preco }
            };
            return servico.SalvaFormularioDeOrdemDeCompra(Sid, formulario);
        }

        [Fact]
        public void OrdemDeCompraPeloFormularioGuardaItensParcelasEVersoes()
        {
            string titulo = "FORMULARIO " + cenario.NovoNumero();
            var salva = OrdemPeloFormulario(titulo, 10M, 15M, false);
            Assert.True(salva.IdOrdem > 0);

            var lido = servico.CarregaFormularioDeOrdemDeCompra(Sid, salva.IdOrdem).OrdemDeCompra;
            Assert.Equal(titulo, lido.Titulo);
            Assert.Equal(cenario.Fornecedor.Id, lido.IdFornecedor);
            // Items and instalments come back with total rows flagged IsTotal, so those are
            // filtered out before the single real row is checked.
            var item = Assert.Single(lido.Itens, i => !i.IsTotal);
            Assert.Equal(10M, item.Quantidade);
            Assert.Equal(15M, item.PrecoUnitario);
            Assert.Equal(150M, Assert.Single(lido.Parcelas, p => !p.IsTotal).Valor);

            Assert.Equal(150M, Assert.Single(servico.ListaParcelasDeOrdemDeCompra(Sid, salva.IdOrdem)).Valor);
            // A newly saved order has exactly one item version, with Operacao "Incluído".
            Assert.Equal("Incluído", Assert.Single(servico.ListaVersoesDeItensDeOrdemDeCompra(Sid, salva.IdOrdem)).Operacao);
        }

        [Fact]
        public void OrdensDeCompraSaoListadasPorPeriodoFornecedorESaldo()
        {
            // Saved approved: 8 × 5 = 40.
            var ordem = OrdemPeloFormulario("SALDO " + cenario.NovoNumero(), 8M, 5M, true);
            int id = ordem.IdOrdem;

            Assert.Contains(servico.ListaOrdensDeCompra(Sid, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)).Ordens, o => o.Id == id);
            var item = Assert.Single(servico.ListaItensDaOrdemDeCompra(Sid, id));
            Assert.Equal(8M, item.Quantidade);
            // Nothing has been received yet: 8 ordered, 0 received. That is why the order and its
            // item appear in the balance lists for this supplier and item.
            var saldo = Assert.Single(servico.ListaSaldosDeOrdemDeCompra(Sid, id));
            Assert.Equal(8M, saldo.QuantidadeOrdem);
            Assert.Equal(0M, saldo.QuantidadeRecebida);
            Assert.Contains(servico.ListaOrdensDeCompraComSaldo(Sid, cenario.Fornecedor.Id), o => o.Id == id);
            Assert.Contains(servico.ListaItensDeOrdensDeCompraComSaldoAReceber(Sid, cenario.Fornecedor.Id, cenario.IdItem), i => i.Id == item.Id);
            Assert.Contains(servico.ListaItensDeOrdemDeCompra(Sid, true, DateTime.Today.AddDays(-1), true, DateTime.Today.AddDays(1), true, true), i => i.IdOrdem == id);
        }

        [Fact]
        public void ParametrosEPreferenciasDeEmailDeOrdensDeCompraEHistoricoDeEnvio()
        {
            string assunto = "ORDEM DE COMPRA " + cenario.NovoNumero();
            var preferencias = servico.ConsultaPreferenciasDeOrdensDeCompra(Sid);
            preferencias.AssuntoEmail = assunto;
            preferencias.TextoRodape = "RODAPE " + assunto;
            // Subject and footer are set to run-unique values so the read-back proves this save
            // took effect.
            Assert.True(servico.SalvaPreferenciasDeOrdensDeCompra(Sid, preferencias));
            var lidas = servico.ConsultaPreferenciasDeOrdensDeCompra(Sid);
            Assert.Equal(assunto, lidas.AssuntoEmail);
            Assert.Equal("RODAPE " + assunto, lidas.TextoRodape);

            var ordem = NovaOrdem("EMAIL " + assunto);
            // The history row points at the order through IdObjeto and Classe.
            var historico = servico.SalvaHistoricoDeEnvioDeEmail(Sid, new HistoricoDeEnvioDeEmail { IdUsuario = 1, NomeDoUsuario = "ADMIN", IdObjeto = ordem.Id, Classe = "OrdemDeCompra", Email = "fornecedor@exemplo.com.br" });
            Assert.True(historico.Id > 0);
        }

        /// <summary>A file of tests/SelleZa.Tests/data, found from this source file's own folder.</summary>
        public static string Dado(string nome, [System.Runtime.CompilerServices.CallerFilePath] string fonte = "")
        {
            // The compiler fills CallerFilePath with this source file's path at build time. The
            // data folder is therefore looked up beside the source, not the build output.
            return Path.Combine(Path.GetDirectoryName(fonte), "data", nome);
        }

        /// <summary>A 44-digit access key no other invoice has.</summary>
        public static string ChaveUnica(int numero)
        {
            // The tick count, then the number padded to 9 digits, then zeros, cut to 44
            // characters. An 18-digit tick count plus 9 digits leaves room for 17 zeros. The ticks
            // and the run-unique number together keep keys apart.
            return (DateTime.Now.Ticks.ToString() + numero.ToString("D9") + "0000000000000000000000000000").Substring(0, 44);
        }

        /// <summary>
        /// Reads an NF-e file the way the client does before it saves the invoice: XmlDomainSerializer and the
        /// invoice factory, in the client's pt-BR culture (the factory reads "10,0000" style amounts).
        /// </summary>
        public static T LeNFe<T>(Func<T> leitura)
        {
            // The caller's culture is kept and put back in finally, even when reading throws.
            var cultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                return leitura();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }
        }

        [Fact]
        public void NotaFiscalDeFornecedorImportadaDoXmlESalvaConsultadaListadaEExcluida()
        {
            var unidades = HostFixture.NoBanco(() => new UnidadeDeMedidaRepository().ListaUnidades());
            // The empty stock item list leaves lines unmatched to existing items. The units come
            // from the database so abbreviations such as "SC" resolve.
            var nota = LeNFe(() => new XmlDomainSerializer().DesserializaNotaFiscalDeFornecedor(Dado("nfeProc_v4.00.xml"), new List<ItemDeEstoqueBO>(), unidades));
            Assert.Equal("SAÍDA", nota.TipoDeOperacao);
            Assert.Equal("12345678000195", nota.CnpjCpfDoFornecedor);
            Assert.Equal(new DateTime(2019, 3, 20), nota.DataDeEmissao);
            Assert.Equal(3, nota.Itens.Count);
            Assert.Equal(10M, nota.Itens[0].Quantidade);
            Assert.Equal(150.75M, nota.Itens[0].Valor);
            Assert.Equal("SC", nota.Itens[0].UnidadeDeMedida.Abreviatura);

            // The client points the invoice at the company and supplier it found by CNPJ; here, this run's.
            int numero = cenario.NovoNumero();
            string chave = ChaveUnica(numero);
            nota.Empresa = cenario.Empresa;
            nota.IdEmpresa = cenario.Empresa.Id;
            nota.IdFornecedor = cenario.Fornecedor.Id;
            nota.NumeroNotaFiscal = numero;
            nota.ChaveDeAcesso = chave;
            nota.LancamentoContabil = new LancamentoContabilBO();
            servico.SalvaNotaFiscalDeFornecedor(Sid, nota);

            // The invoice is looked up by key alone, with zeros and null for the other filters,
            // and then by supplier, number and series "1". Both lookups must find the same row.
            var lida = servico.ConsultaNotaFiscalDeFornecedorPelaChaveOuNumero(Sid, chave, 0, 0, null);
            Assert.NotNull(lida);
            Assert.Equal(numero, lida.NumeroNotaFiscal);
            Assert.Equal(3, lida.Itens.Count);
            Assert.Equal(lida.Id, servico.ConsultaNotaFiscalDeFornecedorPelaChaveOuNumero(Sid, null, cenario.Fornecedor.Id, numero, "1").Id);
            Assert.Equal(chave, servico.ConsultaNotaFiscalDeFornecedor(Sid, lida.Id).ChaveDeAcesso);
            // The date range is the sample's emission date, kept from the XML, not today.
            Assert.Contains(servico.ListaNotasFiscaisDeFornecedores(Sid, new DateTime(2019, 3, 20), new DateTime(2019, 3, 20), true, true), n => n.Id == lida.Id);
            Assert.Contains(servico.ListaNotasFiscaisDeFornecedorSemelhantes(Sid, cenario.Fornecedor.Id, numero), n => n.Id == lida.Id);
            Assert.Single(servico.ListaNotasFiscaisDeFornecedoresIdentificadas(Sid, new[] { lida.Id }));
            Assert.Contains(servico.ListaItensDeNotasFiscaisDeFornecedores(Sid, new DateTime(2019, 3, 20), new DateTime(2019, 3, 20)), i => i.IdNota == lida.Id);

            // After the delete, the lookup by key returns null.
            servico.ExcluiNotaFiscalDeFornecedor(Sid, lida, false);
            Assert.Null(servico.ConsultaNotaFiscalDeFornecedorPelaChaveOuNumero(Sid, chave, 0, 0, null));
        }

        /// <summary>The NF-e sample read and saved as a supplier invoice of this run (own number and key); returns it as consulted back.</summary>
        private NotaFiscalDeFornecedorBO NotaImportada(Action<NotaFiscalDeFornecedorBO> ajuste = null)
        {
            var unidades = HostFixture.NoBanco(() => new UnidadeDeMedidaRepository().ListaUnidades());
            var nota = LeNFe(() => new XmlDomainSerializer().DesserializaNotaFiscalDeFornecedor(Dado("nfeProc_v4.00.xml"), new List<ItemDeEstoqueBO>(), unidades));
            int numero = cenario.NovoNumero();
            nota.Empresa = cenario.Empresa;
            nota.IdEmpresa = cenario.Empresa.Id;
            nota.IdFornecedor = cenario.Fornecedor.Id;
            nota.NumeroNotaFiscal = numero;
            nota.ChaveDeAcesso = ChaveUnica(numero);
            nota.LancamentoContabil = new LancamentoContabilBO();
            // ajuste runs after this run's ids and key are set and before the save, so a test can
            // drop lines or link them.
            if (ajuste != null) ajuste(nota);
            servico.SalvaNotaFiscalDeFornecedor(Sid, nota);
            // Read back by key, so the returned invoice carries the ids assigned on save.
            return servico.ConsultaNotaFiscalDeFornecedorPelaChaveOuNumero(Sid, nota.ChaveDeAcesso, 0, 0, null);
        }

        [Fact]
        public void NotaFiscalDeCompraPeloDtoERecusadaSemDadosOuSemContabilizacao()
        {
            int numero = cenario.NovoNumero();
            string chave = ChaveUnica(numero);
            var dto = new NotaFiscalDeCompraDTO
            {
                IdEmpresa = cenario.Empresa.Id,
                Empresa = cenario.Empresa,
                IdFornecedor = cenario.Fornecedor.Id,
                NumeroNotaFiscal = numero,
                SerieNotaFiscal = "1",
                ChaveDeAcesso = chave,
                DataDeEmissao = DateTime.Today,
                DataDeEntrada = DateTime.Today,
                DataDeVencimento = DateTime.Today.AddDays(30),
                TipoDeOperacao = "ENTRADA",
                IdAnoAgricola = cenario.IdAnoAgricola,
                LancamentoContabil = new LancamentoContabilBO { DataReferencia = DateTime.Today, IdAnoAgricola = cenario.IdAnoAgricola },
                Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeCompraDTO.Item>
                {
                    new NotaFiscalDeCompraDTO.Item { Especificacoes = "SEMENTE", Quantidade = 4M, ValorUnitario = 25M, Valor = 100M, Destino = "Consumo", IdUnidade = 1 }
                },
                Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostos { Itens = new List<NotaFiscalDeCompraDTO.Retencao>() }
            };
            // The first save lacks entry type, totals and line net value. The fault message lists
            // each problem, and three of them are checked.
            var recusa = Assert.ThrowsAny<FaultException>(() => servico.SalvaNotaFiscalDeCompra(Sid, dto));
            Assert.Contains("Tipo de entrada não informado!", recusa.Message);
            Assert.Contains("O valor total da nota não pode ser zero!", recusa.Message);
            Assert.Contains("Item 1: Valor líquido não informado!", recusa.Message);

            // The DTO path posts the invoice's accounting as it saves: without the accounts the posting needs
            // (here the advance-billing account of a "received, already billed" entry) nothing is kept.
            dto.IdTipoDeEntrada = 5;
            dto.ValorTotalDosProdutos = 100M;
            dto.ValorLiquido = 100M;
            dto.Itens[0].ValorLiquido = 100M;
            dto.Itens[0].ValorFinalLiquido = 100M;
            recusa = Assert.ThrowsAny<FaultException>(() => servico.SalvaNotaFiscalDeCompra(Sid, dto));
            Assert.Equal("Conta contábil de faturamento antecipado não encontrada!", recusa.Message);
            // Neither refusal left anything behind: no invoice exists under the key.
            Assert.Null(servico.ConsultaNotaFiscalDeCompraPelaChaveOuNumero(Sid, chave, 0, 0, null));
        }

        [Fact]
        public void NotaFiscalDeFornecedorLancadaEmContasAPagar()
        {
            var nota = NotaImportada();
            decimal valor = 100M;
            var lancamento = new LancamentoDeContasAPagarDTO
            {
                DataEmissao = nota.DataDeEmissao,
                Origem = "NotaFiscalDeFornecedor",
                IdAnoAgricola = cenario.IdAnoAgricola,
                IdEmpresa = cenario.Empresa.Id,
                IdFornecedor = cenario.Fornecedor.Id,
                ValorTotal = valor,
                NumeroDocumento = nota.NumeroNotaFiscal.ToString(),
                NumeroDeParcelas = 1,
                IdMoeda = 1,
                Parcelas = new BindingList<LancamentoDeContasAPagarDTO.Parcela>
                {
                    new LancamentoDeContasAPagarDTO.Parcela { Numero = 1, ValorPrincipal = valor, DataVencimento = DateTime.Today.AddDays(30) }
                }
            };
            // Posts the invoice to payables with one instalment of 100, due in 30 days.
            servico.LancaNotasFiscaisDeFornecedoresEmContasAPagar(Sid, new List<NotaFiscalDeFornecedorBO> { nota }, lancamento);

            var data = nota.DataDeEmissao;
            // After posting, the invoice is listed for its emission date under filters (true,
            // false) and not under (false, true).
            Assert.Contains(servico.ListaNotasFiscaisDeFornecedores(Sid, data, data, true, false), n => n.Id == nota.Id);
            Assert.DoesNotContain(servico.ListaNotasFiscaisDeFornecedores(Sid, data, data, false, true), n => n.Id == nota.Id);
        }

        [Fact]
        public void IxverencaoDeNotaFiscalDeFornecedorSalvaListadaEExcluida()
        {
            var nota = NotaImportada();
            // An amount of 50 tied to the imported invoice. It is listed once, then deleted, and
            // the list becomes empty.
            var salva = servico.SalvaIxverencaoDeNotaFiscalDeFornecedor(Sid, new IxverencaoDeNotaFiscalDeFornecedor
            {
                IdNotaFiscal = nota.Id, TipoDeIxverencao = "Conta a pagar", Data = DateTime.Today, IdObjeto = nota.Id, Valor = 50M, ValorDoObjeto = 50M, DataVencimento = DateTime.Today.AddDays(10)
            });
            Assert.True(salva.Id > 0);
            var lida = Assert.Single(servico.ListaIxverencoesDeNotaFiscalDeFornecedor(Sid, nota.Id));
            Assert.Equal(50M, lida.Valor);
            servico.ExcluiIxverencaoDeNotaFiscalDeFornecedor(Sid, salva.Id);
            Assert.Empty(servico.ListaIxverencoesDeNotaFiscalDeFornecedor(Sid, nota.Id));
        }

        [Fact]
        public void EntregasDaOrdemDeCompraPelaNotaEHistoricoDeCompra()
        {
            // 10 × 15.075 = 150.75, the first sample line's quantity and value, so that invoice
            // line can stand for this order item.
            var ordem = OrdemPeloFormulario("ENTREGA " + cenario.NovoNumero(), 10M, 15.075M, true);
            var itemDaOrdem = Assert.Single(servico.ListaItensDaOrdemDeCompra(Sid, ordem.IdOrdem));
            var nota = NotaImportada(n =>
            {
                // Index 2 goes before index 1 so the second removal still hits the original second
                // line. Only the first line remains.
                n.Itens.RemoveAt(2);
                n.Itens.RemoveAt(1);
                // Links the remaining invoice line to the order item and to the scenario's stock
                // item.
                n.Itens[0].IdItemDeOrdemDeCompra = itemDaOrdem.Id;
                n.Itens[0].ItemDeEstoque = new ItemDeEstoqueBO { Id = cenario.IdItem, Nome = "INSUMO" };
            });

            var detalhe = servico.MontaDetalhamentoDeEntregas(Sid, itemDaOrdem.Id);
            Assert.NotNull(detalhe);
            var saldo = Assert.Single(servico.ListaSaldosDeOrdemDeCompra(Sid, ordem.IdOrdem));
            // Saving the linked invoice records the delivery: the order item's received quantity
            // becomes 10.
            Assert.Equal(10M, saldo.QuantidadeRecebida);

            var historico = servico.ConsultaHistoricoDeCompra(Sid, new FiltroDoHistoricoDeComprasDTO
            {
                DataInicial = DateTime.Today.AddDays(-1), DataFinal = DateTime.Today.AddDays(1),
                IdsFornecedores = new List<int> { cenario.Fornecedor.Id }, IdsItensDeEstoque = new List<int> { cenario.IdItem }
            });
            // The history, filtered by this supplier and item, must show the order with quantity
            // 10.
            Assert.Contains(historico.Itens, i => i.IdOrdem == ordem.IdOrdem && i.Quantidade == 10M);
        }

        [Fact]
        public void ConsultasDeFretesEspecialidadesEComprasDORNEVO()
        {
            // These lookups are only checked to answer without fault and with non-null results.
            Assert.NotNull(servico.ListaFretesDeCompras(Sid, true, true));
            Assert.NotNull(servico.ListaEspecialidades(Sid));
            Assert.NotNull(servico.ListaOrdensDeCompraAVincularDORNEVO(Sid, "Fornecedor", cenario.Fornecedor.Nome));
            Assert.NotNull(servico.ListaOrdensDeCompraComPrejuizoAVincularDORNEVO(Sid, "Fornecedor", cenario.Fornecedor.Nome));
            Assert.NotNull(servico.ListaComprasDORNEVO(Sid, DateTime.Today.AddDays(-1), DateTime.Today));
        }

        [Fact]
        public void ComposicaoDeOrdemDeCompraSalvaListadaEExcluida()
        {
            var ordem = OrdemPeloFormulario("COMPOSICAO " + cenario.NovoNumero(), 5M, 2M, false);
            var item = Assert.Single(servico.ListaItensDaOrdemDeCompra(Sid, ordem.IdOrdem));
            // Here the only field a composition gets is the order item id.
            var composicao = servico.SalvaComposicaoDeOrdemDeCompra(Sid, new ComposicaoDeOrdemDeCompra { IdItemDeOrdem = item.Id });
            Assert.True(composicao.Id > 0);
            Assert.Equal(item.Id, servico.ConsultaComposicaoDeOrdemDeCompra(Sid, composicao.Id).IdItemDeOrdem);
            Assert.Single(servico.ListaComposicoesDeOrdensDeCompraPorIdOrdem(Sid, ordem.IdOrdem));
            Assert.True(servico.ExcluiComposicaoDeOrdemDeCompra(Sid, composicao));
            Assert.Empty(servico.ListaComposicoesDeOrdensDeCompraPorIdOrdem(Sid, ordem.IdOrdem));
        }

        [Fact]
        public void ClassificacaoExtraContabilSalvaListadaEExcluida()
        {
            // An empty ClassificacaoExtraContabil is accepted and gets an id.
            var salva = servico.SalvaClassificacaoExtraContabil(Sid, new ClassificacaoExtraContabil());
            Assert.True(salva.Id > 0);
            Assert.NotNull(servico.ConsultaClassificacaoExtraContabil(Sid, salva.Id));
            Assert.Contains(servico.ListaClassificacoesExtraContabeis(Sid), c => c.Id == salva.Id);
            // After the delete, the query by id returns null.
            servico.ExcluiClassificacaoExtraContabil(Sid, salva);
            Assert.Null(servico.ConsultaClassificacaoExtraContabil(Sid, salva.Id));
        }
    }
}
