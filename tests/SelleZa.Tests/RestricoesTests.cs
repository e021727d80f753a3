/*
 * Checks, through the services, the rules that rest on the database's named constraints. Duplicate
 * keys and records still referenced are refused, and each refusal reaches the client as a
 * FaultException with the program's own message. Deleting a parent takes its dependent rows with
 * it, which the tests confirm by reading back through listings or querying the tables directly.
 * Each test builds its own data: Unico gives unique names and Sorteio gives random digits for tax
 * numbers and years. Some setup bypasses the services through HostFixture.NoBanco or
 * NoBancoComTransacao with repositories, DAOs or direct inserts, and the later service calls see
 * those rows.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.bo;
using Domain.constants;
using Domain.dto;
using Domain.entity;
using Domain.service;
using Domain.type;
using Domain.vo;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>
    /// The rules of the jobs that rest on the database's named constraints: refusals with the program's own messages, and the
    /// rows that go with their parent.
    /// </summary>
    [Collection("Host")]
    public class RestricoesTests
    {
        private readonly HostFixture host;

        public RestricoesTests(HostFixture host)
        {
            this.host = host;
        }

        private string Sid
        {
            get { return host.SessionId; }
        }

        /// <summary>
        /// Static, so all tests of the class draw from one generator, seeded from a new Guid's hash
        /// so each run gets a different sequence.
        /// </summary>
        private static readonly Random Sorteio = new Random(Guid.NewGuid().GetHashCode());

        /// <summary>
        /// Appends a space and the first 10 hex digits of a new Guid, upper-cased, to the prefix.
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();
        }

        /// <summary>
        /// Builds a company without saving it. CnpjCpf is 8 random digits plus "000100"; for
        /// example 12345678 gives "12345678000100", 14 characters. The caller picks the name, which
        /// lets the company test build a second company under the same name.
        /// </summary>
        private EmpresaBO NovaEmpresa(string nome)
        {
            return new EmpresaBO { Nome = nome, RazaoSocial = Unico("RAZAO"), Natureza = "JURIDICA", CnpjCpf = Sorteio.Next(10000000, 99999999) + "000100", Ativa = true, Enderecos = new ExtendedBindingList<EmpresaBO.Endereco>() };
        }

        /// <summary>A company of its own, with a service-invoice series.</summary>
        private EmpresaBO NovaEmpresa()
        {
            // The company is saved straight through the repository in a transaction. The version
            // returned is then read back from ListaEmpresas by its unique name, and that version
            // carries the id the tests use. The 6-character SerieNFServicos gives the RPS test a
            // series of the company's own.
            string nome = Unico("EMPRESA RESTRICOES");
            var empresa = new EmpresaBO
            {
                Nome = nome, RazaoSocial = nome, CnpjCpf = Sorteio.Next(10000000, 99999999) + "000100", Ativa = true, Natureza = "Jurídica",
                SerieNFServicos = Guid.NewGuid().ToString("N").Substring(0, 6), Enderecos = new ExtendedBindingList<EmpresaBO.Endereco>()
            };
            HostFixture.NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                new EmpresaRepository().SalvaEmpresa(empresa);
                WorkingUnit.CommitTransaction();
                return empresa;
            });
            return HostFixture.NoBanco(() => new EmpresaRepository().ListaEmpresas().First(e => e.Nome == nome));
        }

        /// <summary>
        /// A category referenced by a customer cannot be deleted. Deleting the customer removes its
        /// category links and bank accounts, after which the category can be deleted.
        /// </summary>
        [Fact]
        public void CategoriaEmUsoRecusadaEClienteExcluidoComSuasCategoriasEContas()
        {
            var financeiro = host.Cliente<IFinanceiroService>("FinanceiroService");
            var financeiro3 = host.Cliente<IFinanceiroService3>("FinanceiroService3");
            int idCategoria = financeiro3.SalvaCategoriaDeClienteFornecedor(Sid, new CategoriaDeClienteFornecedorBO { Nome = Unico("CATEGORIA"), Ativa = true }).Id;
            // The bank code is 6 hex digits of a Guid, so each run registers a new bank for the
            // customer's account.
            var banco = financeiro.SalvaBanco(Sid, new Banco { Codigo = Guid.NewGuid().ToString("N").Substring(0, 6), Nome = Unico("BANCO") });
            // The customer's Cnpj is 8 random digits plus "000199". Its municipality is simply the
            // first one the service lists.
            var cliente = new ClienteFornecedorBO
            {
                Nome = Unico("CLIENTE"), Juridica = true, Cnpj = Sorteio.Next(10000000, 99999999) + "000199", IdMunicipio = financeiro3.ListaMunicipios(Sid).First().Id,
                IsCliente = true, Ativo = true, IdsCategorias = new List<int> { idCategoria },
                ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente> { new ClienteFornecedorBO.ContaCorrente { IdBanco = banco.Id, CodigoDaAgencia = "0001", NumeroDaConta = "12345-6", TipoDeConta = "CORRENTE" } }
            };
            int idCliente = financeiro.SalvaClienteFornecedor(Sid, cliente).Id;

            // the category of a customer is not deleted
            var erro = Assert.ThrowsAny<FaultException>(() => financeiro3.ExcluiCategoriaDeClienteFornecedor(Sid, idCategoria));
            Assert.Equal("Exclusão não permitida. Categoria referenciada no cadastro de um ou mais clientes/fornecedores!", erro.Message);
            // After the refusal the category is still listed, so the refused delete removed
            // nothing.
            Assert.Contains(financeiro3.ListaCategoriasDeClientesFornecedores(Sid), c => c.Id == idCategoria);

            // the customer goes with its categories and bank accounts; then the category is free
            financeiro.ExcluiClienteFornecedor(Sid, idCliente);
            Assert.DoesNotContain(financeiro.ListaClientesFornecedores(Sid), c => c.Id == idCliente);
            financeiro3.ExcluiCategoriaDeClienteFornecedor(Sid, idCategoria);
            Assert.DoesNotContain(financeiro3.ListaCategoriasDeClientesFornecedores(Sid), c => c.Id == idCategoria);
        }

        /// <summary>
        /// A second company under a name in use is refused. A company whose only dependents are its
        /// addresses is deleted with them.
        /// </summary>
        [Fact]
        public void EmpresaDeNomeRepetidoRecusadaEEmpresaExcluidaComSeusEnderecos()
        {
            var servico = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService");
            string nome = Unico("EMPRESA");
            var empresa = NovaEmpresa(nome);
            empresa.Enderecos.Add(new EmpresaBO.Endereco { Logradouro = "RUA UM", Numero = "10", Bairro = "CENTRO", Cep = "85800000", IsSede = true, IsCorrespondencia = true, IdMunicipio = host.Cliente<IFinanceiroService3>("FinanceiroService3").ListaMunicipios(Sid).First().Id });
            int idEmpresa = servico.SalvaEmpresa(Sid, empresa).Id;
            // The one address added before saving is stored with the company and comes back in the
            // listing.
            Assert.Single(servico.ListaEmpresas(Sid).Single(e => e.Id == idEmpresa).Enderecos);

            var erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaEmpresa(Sid, NovaEmpresa(nome)));
            Assert.Equal("Empresa já cadastrada!", erro.Message);
            // After the refusal exactly one company has the name, so the refused save did not
            // insert a row.
            Assert.Single(servico.ListaEmpresas(Sid), e => e.Nome == nome);

            // a company with nothing but its addresses is deleted, addresses included
            servico.ExcluiEmpresa(Sid, idEmpresa);
            Assert.DoesNotContain(servico.ListaEmpresas(Sid), e => e.Id == idEmpresa);
        }

        /// <summary>
        /// Folder names are unique within their parent, including the top level. A file needs an
        /// existing folder, and deleting a folder removes its files.
        /// </summary>
        [Fact]
        public void PastaRepetidaRecusadaEPastaExcluidaComSeusArquivos()
        {
            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            var pasta = administracao.SalvaPasta(Sid, new Pasta { Nome = Unico("PASTA") });
            string nome = Unico("SUB");
            var subpasta = administracao.SalvaPasta(Sid, new Pasta { Nome = nome, IdPasta = pasta.Id });

            // the same name in the same folder, and at the top level, is refused
            var erro = Assert.ThrowsAny<FaultException>(() => administracao.SalvaPasta(Sid, new Pasta { Nome = nome, IdPasta = pasta.Id }));
            Assert.Equal("Pasta já existe!", erro.Message);
            // The first folder was created without IdPasta, so it sits at the top level. A new
            // top-level folder with its name is refused.
            erro = Assert.ThrowsAny<FaultException>(() => administracao.SalvaPasta(Sid, new Pasta { Nome = pasta.Nome }));
            Assert.Equal("Pasta já existe!", erro.Message);
            // the same name in another folder is not
            var outra = administracao.SalvaPasta(Sid, new Pasta { Nome = nome, IdPasta = subpasta.Id });
            Assert.NotEqual(0, outra.Id);

            // a file in a missing folder is refused
            var tipo = administracao.SalvaTipoDeDocumento(Sid, new TipoDeDocumento { Tipo = Unico("TIPO") });
            var dados = new byte[] { 1, 2, 3 };
            // Each call builds a file with a new unique name in the given folder. Tamanho is the
            // data length, 3 here.
            Func<int, Arquivo> arquivo = idPasta => new Arquivo { Nome = Unico("DOC"), Extensao = ".txt", IdPasta = idPasta, IdTipoDeDocumento = tipo.Id, IdUsuario = 1, ArquivadoEm = DateTime.Today, Dados = dados, Tamanho = dados.Length };
            // Folder id -1 matches no folder, so the file is refused.
            erro = Assert.ThrowsAny<FaultException>(() => administracao.SalvaArquivo(Sid, arquivo(-1)));
            Assert.Equal("Pasta não encontrada!", erro.Message);

            // a folder is deleted with its files
            int idArquivo = administracao.SalvaArquivo(Sid, arquivo(outra.Id)).Id;
            administracao.ExcluiPasta(Sid, outra);
            Assert.Null(administracao.ConsultaPasta(Sid, outra.Id));
            // The folder and the file saved in it are both gone after the folder's delete.
            Assert.Empty(administracao.ListaArquivosUsandoId(Sid, new[] { idArquivo }));
        }

        /// <summary>
        /// A second contract with a number in use is refused, and so is a contract for a customer
        /// that does not exist.
        /// </summary>
        [Fact]
        public void ContratoDeServicosDeNumeroRepetidoOuClienteInexistenteRecusado()
        {
            var servico = host.Cliente<IServicosService>("ServicosService");
            var cenario = CenarioDeComprasEVendas.Do(host);
            string numero = Unico("CT");
            // The lambda captures the variable numero, not its value, so the reassignment further
            // down changes the number of every contract built after it.
            Func<int, ContratoDeServicos> contrato = idCliente => new ContratoDeServicos
            {
                Ativo = true, NumeroContrato = numero, DataContratacao = DateTime.Today, DataInicio = DateTime.Today, DataTermino = DateTime.Today.AddYears(1),
                IdEmpresa = cenario.Empresa.Id, IdUnidadeDeNegocio = 1, IdCliente = idCliente, FormaDeCobranca = "Mensal", FormaDeRemuneracao = "Apuração mensal"
            };
            var primeiro = servico.SalvaContrato(Sid, contrato(cenario.Cliente.Id));
            Assert.True(primeiro.Id > 0);

            var erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaContrato(Sid, contrato(cenario.Cliente.Id)));
            Assert.Equal("Há outro contrato com o mesmo número!", erro.Message);
            // With both list flags true, exactly one contract carries the number, so the refused
            // second save inserted nothing.
            Assert.Single(servico.ListaContratos(Sid, true, true), c => c.NumeroContrato == numero);

            numero = Unico("CT");
            // The number is fresh here, so only the customer id -1 can cause the refusal. The
            // listing then shows no contract with that number.
            erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaContrato(Sid, contrato(-1)));
            Assert.Equal("Cliente não cadastrado!", erro.Message);
            Assert.DoesNotContain(servico.ListaContratos(Sid, true, true), c => c.NumeroContrato == numero);
        }

        /// <summary>Moeda_UK01 and Imposto_UK01: a second currency or tax (of the same company) under a name in use is refused.</summary>
        [Fact]
        public void NomesRepetidosDeMoedaEDeImpostoSaoRecusados()
        {
            // A currency name is refused a second time, even with a different symbol.
            var financeiro = host.Cliente<IFinanceiroService3>("FinanceiroService3");
            string moeda = Unico("MOEDA");
            financeiro.SalvaMoeda(Sid, new Moeda { Nome = moeda, Simbolo = "M$" });
            var erro = Assert.ThrowsAny<FaultException>(() => financeiro.SalvaMoeda(Sid, new Moeda { Nome = moeda, Simbolo = "N$" }));
            Assert.Equal("Moeda já cadastrada!", erro.Message);
            Assert.Single(financeiro.ListaMoedas(Sid), m => m.Nome == moeda);

            var contabilidade = host.Cliente<IContabilidadeGerencialService2>("ContabilidadeGerencialService2");
            // Two companies of their own let the test show that tax names are unique per company.
            var empresa = NovaEmpresa();
            var outraEmpresa = NovaEmpresa();
            string imposto = Unico("ISS");
            contabilidade.SalvaImposto(Sid, new Imposto { Nome = imposto, IdEmpresa = empresa.Id, Aliquota = 5m, Ativo = true });
            erro = Assert.ThrowsAny<FaultException>(() => contabilidade.SalvaImposto(Sid, new Imposto { Nome = imposto, IdEmpresa = empresa.Id, Aliquota = 2m, Ativo = true }));
            Assert.Equal("Já existe um imposto com o mesmo nome!", erro.Message);
            // the name is unique per company: another company may have a tax of that name
            var daOutra = contabilidade.SalvaImposto(Sid, new Imposto { Nome = imposto, IdEmpresa = outraEmpresa.Id, Aliquota = 2m, Ativo = true });
            Assert.True(daOutra.Id > 0);
            // The first company still lists a single tax of that name after the refused save and
            // the other company's save.
            Assert.Single(contabilidade.ListaImpostos(Sid, empresa.Id), i => i.Nome == imposto);
        }

        /// <summary>
        /// ItemDeNotaFiscalDeServicos_FK02/FK03 and ImpostoSobreNotaFiscal_FK01: the service, the contract and the tax an issued RPS uses
        /// cannot be deleted any more (the program says to make them inactive instead).
        /// </summary>
        [Fact]
        public void ServicoContratoEImpostoDeUmRPSNaoPodemSerExcluidos()
        {
            // An RPS that uses a service, a contract and a tax blocks the deletion of all three,
            // each with its own message.
            var servicos = host.Cliente<IServicosService>("ServicosService");
            var contabilidade = host.Cliente<IContabilidadeGerencialService2>("ContabilidadeGerencialService2");
            var cenario = CenarioDeComprasEVendas.Do(host);
            var empresa = NovaEmpresa();

            var servico = servicos.SalvaServico(Sid, new Servico { Nome = Unico("SERVICO"), Ativo = true, ValorUnitario = 250M });
            // the contract bills a service of its own, so only the RPS holds the first one
            var servicoDoContrato = servicos.SalvaServico(Sid, new Servico { Nome = Unico("SERVICO"), Ativo = true, ValorUnitario = 250M });
            var contrato = new ContratoDeServicos
            {
                Ativo = true, NumeroContrato = Unico("CT"), DataContratacao = DateTime.Today, DataInicio = DateTime.Today, DataTermino = DateTime.Today.AddYears(1),
                IdEmpresa = empresa.Id, IdUnidadeDeNegocio = 1, IdCliente = cenario.Cliente.Id, FormaDeCobranca = "Mensal", FormaDeRemuneracao = "Valor fixo"
            };
            // The contract item bills servicoDoContrato, with empty instalment lists.
            contrato.Itens.Add(new ContratoDeServicos.Item { IdServico = servicoDoContrato.Id, DescricaoParaNF = "Assessoria", FormaDeRemuneracao = "Valor fixo", ValorTotal = 250M, DiaDeVencimento = 10, IdSacado = cenario.Cliente.Id, IdContaDeReceita = 1, Parcelas = new List<ContratoDeServicos.Parcela>(), ParcelasExcluidas = new List<ContratoDeServicos.Parcela>() });
            // The contract is read back after saving, so the object later passed to ExcluiContrato
            // is the stored one, with its id and items.
            contrato = servicos.ConsultaContrato(Sid, servicos.SalvaContrato(Sid, contrato).Id);
            var imposto = contabilidade.SalvaImposto(Sid, new Imposto { Nome = Unico("ISS"), IdEmpresa = empresa.Id, Aliquota = 5m, Ativo = true });

            // The RPS uses the company's own series. Its one tax line is 5% of the 250 base: 250 ×
            // 0.05 = 12.5.
            servicos.SalvaRPS(Sid, new NotaFiscalDeServicos
            {
                IdEmpresa = empresa.Id, IdCliente = cenario.Cliente.Id, NomeDoCliente = cenario.Cliente.Nome, Serie = empresa.SerieNFServicos, DataDeEmissao = DateTime.Today,
                ValorTotalBruto = 250M, ValorTotalLiquido = 250M, DiscriminacaoDosServicos = "Assessoria",
                Itens = new BindingList<ItemDeNotaFiscalDeServicosEntity> { new ItemDeNotaFiscalDeServicosEntity { IdServico = servico.Id, IdContrato = contrato.Id, Descricao = "Assessoria", Quantidade = 1M, ValorUnitario = 250M, Valor = 250M } },
                Impostos = new BindingList<ImpostoSobreNotaFiscal> { new ImpostoSobreNotaFiscal { TipoDeNota = "Serviços", IdImposto = imposto.Id, Aliquota = 5m, BaseDeCalculoDoImposto = 250M, ValorDevido = 12.5M } },
                Receitas = new ExtendedBindingList<NotaFiscalDeServicos.Receita>()
            });

            var erro = Assert.ThrowsAny<FaultException>(() => servicos.ExcluiServico(Sid, servico));
            Assert.Equal("Serviço já foi utilizado em notas fiscais. Não é possível excluí-lo, mas você pode deixá-lo inativo!", erro.Message);
            // After each refusal the record can still be consulted, so the refused delete left it
            // in place.
            Assert.NotNull(servicos.ConsultaServico(Sid, servico.Id));

            erro = Assert.ThrowsAny<FaultException>(() => servicos.ExcluiContrato(Sid, contrato));
            Assert.Equal("Não é possível excluir o contrato devido a vinculações com notas fiscais. Recomenda-se inativá-lo e criar um novo!", erro.Message);
            // The contract still has its single item, so its rows were not removed either.
            Assert.Single(servicos.ConsultaContrato(Sid, contrato.Id).Itens);

            erro = Assert.ThrowsAny<FaultException>(() => contabilidade.ExcluiImposto(Sid, imposto));
            Assert.Equal("Imposto já possui lançamentos. Não é possível excluí-lo, mas você pode deixá-lo inativo!", erro.Message);
            Assert.NotNull(contabilidade.ConsultaImposto(Sid, imposto.Id));
        }

        /// <summary>
        /// ItemDeAutorizacaoDePagamento_FK02 and FK01: a payable in a payment authorisation cannot be deleted; deleting the
        /// authorisation takes its items with it, and then the payable can go.
        /// </summary>
        [Fact]
        public void ContaAPagarAutorizadaSoEExcluidaDepoisDaAutorizacao()
        {
            // A payable in a payment authorisation cannot be deleted. Once the authorisation is
            // deleted, taking its items with it, the payable can be deleted too.
            var financeiro = host.Cliente<IFinanceiroService>("FinanceiroService");
            var financeiro3 = host.Cliente<IFinanceiroService3>("FinanceiroService3");
            var empresa = NovaEmpresa();
            var conta = host.NovaContaCorrente(empresa.Id);
            // The supplier has no categories and no bank accounts, so it depends on nothing that
            // another test creates.
            var fornecedor = new ClienteFornecedorBO
            {
                Nome = Unico("FORNECEDOR"), Juridica = true, Cnpj = Sorteio.Next(10000000, 99999999) + "000199", IdMunicipio = financeiro3.ListaMunicipios(Sid).First().Id,
                IsFornecedor = true, IsCliente = false, Ativo = true, IdsCategorias = new List<int>(), ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente>()
            };
            fornecedor.Id = financeiro.SalvaClienteFornecedor(Sid, fornecedor).Id;
            // The payable, for 321, has an empty accounting entry. Its crop year is the one
            // CenarioDeComprasEVendas.AnoAgricola gives for today.
            var titulo = financeiro.SalvaContaAPagar(Sid, new ContaAPagar
            {
                IdAnoAgricola = CenarioDeComprasEVendas.AnoAgricola(DateTime.Today), IdEmpresa = empresa.Id, IdFornecedor = fornecedor.Id, IdMoeda = 1, Tipo = "Titulo", NumeroDocumento = Guid.NewGuid().ToString("N").Substring(0, 8), NumeroParcela = "1",
                DataEmissao = DateTime.Today, DataVencimento = DateTime.Today.AddDays(10), DataFluxoDeCaixa = DateTime.Today.AddDays(10), Valor = 321m, ValorPrincipal = 321m,
                Origem = "Contas a pagar", LancamentoContabil = new LancamentoContabilBO { Partidas = new BindingList<LancamentoContabilBO.Partida>() }
            });

            // The reference date is a random day from 2040-01-01 up to 2999 days later. The
            // listing check below filters on that single day.
            var data = new DateTime(2040, 1, 1).AddDays(Sorteio.Next(0, 3000));
            var autorizacao = new AutorizacaoDePagamentoBO
            {
                DataDeReferencia = data, IdContaCorrente = conta.Id, IdEmpresa = empresa.Id,
                Itens = new List<AutorizacaoDePagamentoBO.Item> { new AutorizacaoDePagamentoBO.Item { IdContaAPagar = titulo.Id, ValorAutorizado = 321m } }
            };
            int idAutorizacao = financeiro3.SalvaAutorizacaoDePagamento(Sid, autorizacao).Id;
            // The authorisation's single item points at the payable, with the whole 321
            // authorised.
            Assert.Equal(titulo.Id, Assert.Single(financeiro3.ConsultaAutorizacaoDePagamento(Sid, idAutorizacao).Itens).IdContaAPagar);

            var erro = Assert.ThrowsAny<FaultException>(() => financeiro.ExcluiContasAPagar(Sid, new[] { titulo.Id }));
            Assert.Equal("Há título(s) com pagamento autorizado!", erro.Message);
            // After the refusal the payable can still be consulted.
            Assert.NotNull(financeiro.ConsultaContaAPagar(Sid, titulo.Id));

            financeiro3.ExcluiAutorizacoesDePagamento(Sid, new List<int> { idAutorizacao });
            Assert.DoesNotContain(financeiro3.ListaAutorizacoesDePagamento(Sid, data, data), a => a.Id == idAutorizacao);
            financeiro.ExcluiContasAPagar(Sid, new[] { titulo.Id });
            // After the authorisation is deleted the payable's delete succeeds, and looking up its
            // id returns nothing.
            Assert.Empty(financeiro.ListaContasAPagarIdentificadas(Sid, new[] { titulo.Id }));
        }

        /// <summary>
        /// Stock: a location or an item with stock movement is not deleted (MovimentoDeEstoque_FK01, _FK02); a location
        /// with only its user permissions is deleted, permissions and all (PermissaoDeLocalDeArmazenagem_FK01 cascades).
        /// </summary>
        [Fact]
        public void LocalEItemComMovimentoNaoSaoExcluidosELocalSoComPermissoesE()
        {
            // A stock location or item with movement cannot be deleted. A location holding only
            // user permissions is deleted together with those permissions.
            var servico = host.Cliente<IEstoquesService>("EstoquesService");
            var cenario = CenarioDeEstoques.Do(host);
            int idItem = cenario.NovoItem("CALCARIO", TipoDeEstoque.Insumo);
            int idLocal = servico.SalvaLocalDeArmazenagem(Sid, new LocalDeArmazenagemBO { Nome = Unico("GALPAO"), IdEmpresa = cenario.Empresa.Id, ArmazenaInsumos = true, IdsUsuariosAutorizados = new List<int> { 1 } }).Id;

            // An opening stock is posted three days back. Its 8 is the quantity that
            // ConsultaSaldoAtual reports below.
            host.ImplantaEstoque(idItem, idLocal, DateTime.Today.AddDays(-3), 8M, 40M);

            Assert.Equal("O local possui movimentação!", Assert.ThrowsAny<FaultException>(() => servico.ExcluiLocalDeArmazenagem(Sid, idLocal)).Message);
            Assert.Equal("Há outros cadastros que dependem desse item. Exclusão não permitida!", Assert.ThrowsAny<FaultException>(() => servico.ExcluiItemDeEstoque(Sid, idItem)).Message);
            Assert.Contains(servico.ListaLocaisDeArmazenagem(Sid), l => l.Id == idLocal);
            // The balance is still 8 after both refusals, so nothing was removed.
            Assert.Equal(8M, servico.ConsultaSaldoAtual(Sid, idLocal, idItem, null).Quantidade);

            // A second location with the same permission but no movement.
            int idVazio = servico.SalvaLocalDeArmazenagem(Sid, new LocalDeArmazenagemBO { Nome = Unico("GALPAO"), IdEmpresa = cenario.Empresa.Id, ArmazenaInsumos = true, IdsUsuariosAutorizados = new List<int> { 1 } }).Id;
            // It shows among the permitted locations, so its permission row exists before the
            // delete.
            Assert.Contains(servico.ListaLocaisDeArmazenagemPermitidos(Sid), l => l.Id == idVazio);
            Assert.True(servico.ExcluiLocalDeArmazenagem(Sid, idVazio));
            Assert.DoesNotContain(servico.ListaLocaisDeArmazenagem(Sid), l => l.Id == idVazio);
            // The permission rows are queried from the table directly, since the service no longer
            // returns the location they belonged to.
            Assert.Empty(HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<PermissaoDeLocalDeArmazenagem>().Where(p => p.IdLocalDeArmazenagem == idVazio).ToList()));
        }

        /// <summary>
        /// Purchasing: a supplier with a purchase order is not deleted (OrdemDeCompra_FK02, read by the supplier's delete);
        /// the order is deleted with its instalments (ParcelaDeOrdemDeCompra_FK01 cascades), and then the supplier is.
        /// </summary>
        [Fact]
        public void FornecedorComOrdemDeCompraNaoEExcluidoEAOrdemSaiComSuasParcelas()
        {
            // A supplier named in a purchase order cannot be deleted. Deleting the order removes
            // its instalments, after which the supplier can be deleted.
            var compras = host.Cliente<IComprasService>("ComprasService");
            var financeiro = host.Cliente<IFinanceiroService>("FinanceiroService");
            var cenario = CenarioDeComprasEVendas.Do(host);
            // A supplier of its own, with its own random Cnpj ending "000188", so only this test's
            // order refers to it.
            var fornecedor = new ClienteFornecedorBO
            {
                Nome = Unico("FORNECEDOR"), Juridica = true, Cnpj = new Random().Next(10000000, 99999999) + "000188", IdMunicipio = 1, IsFornecedor = true, Ativo = true,
                FormaDeLancamentoDosRebates = FormasDeLancamentoDeRebates.NaoSeAplica, IdsCategorias = new List<int>(), ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente>()
            };
            fornecedor.Id = financeiro.SalvaClienteFornecedor(Sid, fornecedor).Id;

            // The form loaded with id 0 serves as a blank order to fill in.
            var formulario = compras.CarregaFormularioDeOrdemDeCompra(Sid, 0).OrdemDeCompra;
            formulario.IdEmpresa = cenario.Empresa.Id;
            formulario.IdFornecedor = fornecedor.Id;
            formulario.Data = DateTime.Today;
            formulario.Titulo = Unico("ORDEM");
            formulario.IdMoeda = 1;
            formulario.Total = 60M;
            // One item of 4 units at 15 each comes to 60, which matches ValorBruto, ValorDaCompra
            // and the order Total.
            formulario.Itens = new List<EditaOrdemDeCompraDTO.ItemDeOrdemDeCompraDTO>
            {
                new EditaOrdemDeCompraDTO.ItemDeOrdemDeCompraDTO
                {
                    IdItemDeEstoque = cenario.IdItem, NomeDoItem = "INSUMO", Quantidade = 4M, IdUnidadeDeMedida = 2, PrecoUnitario = 15M,
                    ValorBruto = 60M, ValorDaCompra = 60M, Prioridade = "Normal", Destino = "Estoque", State = State.NEW, ItensDeRequisicoes = new List<ItemDeRequisicaoDeCompra>()
                }
            };
            // The two instalments of 30, at 30 and 60 days, add up to the 60 total.
            formulario.Parcelas = new List<EditaOrdemDeCompraDTO.ParcelaDTO>
            {
                new EditaOrdemDeCompraDTO.ParcelaDTO { NumeroParcela = 1, DataVencimento = DateTime.Today.AddDays(30), Valor = 30M },
                new EditaOrdemDeCompraDTO.ParcelaDTO { NumeroParcela = 2, DataVencimento = DateTime.Today.AddDays(60), Valor = 30M }
            };
            int idOrdem = compras.SalvaFormularioDeOrdemDeCompra(Sid, formulario).IdOrdem;
            Assert.Equal(2, compras.ListaParcelasDeOrdemDeCompra(Sid, idOrdem).Count);

            var recusa = Assert.ThrowsAny<FaultException>(() => financeiro.ExcluiClienteFornecedor(Sid, fornecedor.Id));
            Assert.Equal("Cliente/fornecedor consta em ordens de compra. Exclusão não permitida!", recusa.Message);

            compras.ExcluiOrdemDeCompra(Sid, idOrdem);
            // Once the order is deleted its instalment listing is empty.
            Assert.Empty(compras.ListaParcelasDeOrdemDeCompra(Sid, idOrdem));
            financeiro.ExcluiClienteFornecedor(Sid, fornecedor.Id);
            Assert.DoesNotContain(financeiro.ListaClientesFornecedores(Sid), c => c.Id == fornecedor.Id);
        }

        /// <summary>
        /// Purchasing: the same supplier invoice (supplier, number, series) is not entered twice, whatever its access key
        /// (NotaFiscalDeFornecedor_UK01).
        /// </summary>
        [Fact]
        public void NotaFiscalDeFornecedorRepetidaERecusada()
        {
            // The same supplier invoice (supplier, number, series) cannot be saved twice, even
            // with a different access key.
            var compras = host.Cliente<IComprasService>("ComprasService");
            var cenario = CenarioDeComprasEVendas.Do(host);
            var unidades = HostFixture.NoBanco(() => new UnidadeDeMedidaRepository().ListaUnidades());
            int numero = cenario.NovoNumero();
            // Each call reads the same NF-e XML and stamps it with the scenario's company and
            // supplier, the one shared number and a key from ComprasTests.ChaveUnica.
            Func<NotaFiscalDeFornecedorBO> nova = () =>
            {
                var nota = ComprasTests.LeNFe(() => new XmlDomainSerializer().DesserializaNotaFiscalDeFornecedor(ComprasTests.Dado("nfeProc_v4.00.xml"), new List<ItemDeEstoqueBO>(), unidades));
                nota.Empresa = cenario.Empresa;
                nota.IdEmpresa = cenario.Empresa.Id;
                nota.IdFornecedor = cenario.Fornecedor.Id;
                nota.NumeroNotaFiscal = numero;
                nota.ChaveDeAcesso = ComprasTests.ChaveUnica(numero);
                nota.LancamentoContabil = new LancamentoContabilBO();
                return nota;
            };
            var primeira = nova();
            compras.SalvaNotaFiscalDeFornecedor(Sid, primeira);
            // The saved invoice is found by its key; the zero and null arguments add no other
            // filter.
            var salva = compras.ConsultaNotaFiscalDeFornecedorPelaChaveOuNumero(Sid, primeira.ChaveDeAcesso, 0, 0, null);
            Assert.NotNull(salva);

            var repetida = nova();
            // The second invoice's key differs from the first, so the refusal can only come from
            // supplier, number and series.
            Assert.NotEqual(primeira.ChaveDeAcesso, repetida.ChaveDeAcesso);
            Assert.Equal("Nota já consta no sistema!", Assert.ThrowsAny<FaultException>(() => compras.SalvaNotaFiscalDeFornecedor(Sid, repetida)).Message);
            // Looking up the second key finds nothing, so the refused invoice was not stored.
            Assert.Null(compras.ConsultaNotaFiscalDeFornecedorPelaChaveOuNumero(Sid, repetida.ChaveDeAcesso, 0, 0, null));

            // The saved invoice is deleted again, so the number does not stay in use.
            compras.ExcluiNotaFiscalDeFornecedor(Sid, salva, false);
        }

        /// <summary>
        /// Budgets: a budget number takes each version once (Orcamento_UK01); a new version of the number is numbered after
        /// the last one.
        /// </summary>
        [Fact]
        public void VersaoDeOrcamentoRepetidaERecusada()
        {
            // A budget number takes each version once. A version passed as 0 is numbered after the
            // last one.
            var servico = host.Cliente<IContabilidadeGerencialService2>("ContabilidadeGerencialService2");
            // The period, coverage and empty lists are the same for every budget; only number and
            // version vary.
            Func<int, int, Orcamento> novo = (numero, versao) => new Orcamento
            {
                Numero = numero, Versao = versao, Titulo = Unico("ORCAMENTO"), DataInicial = new DateTime(2024, 1, 1), DataFinal = new DateTime(2024, 12, 31), Abrangencia = "Empresas",
                IdsEmpresas = new List<int>(), IdsUnidadesDeNegocio = new List<int>(), IdsCentrosDeCustos = new List<int>(), Verbas = new ExtendedBindingList<Orcamento.Verba>()
            };
            // Number 0 and version 0 give a new budget, which is stored as version 1.
            var primeiro = servico.SalvaOrcamento(Sid, novo(0, 0));
            Assert.Equal(1, primeiro.Versao);
            // Reusing the first budget's number with version 0 gives version 2.
            var segundo = servico.SalvaOrcamento(Sid, novo(primeiro.Numero, 0));
            Assert.Equal(primeiro.Numero, segundo.Numero);
            Assert.Equal(2, segundo.Versao);

            // Passing version 1 of that number explicitly is refused, since it already exists.
            Assert.Equal("Versão já existe!", Assert.ThrowsAny<FaultException>(() => servico.SalvaOrcamento(Sid, novo(primeiro.Numero, 1))).Message);
            // Both budgets are still listed, and the refusal added no third.
            Assert.Equal(2, servico.ListaOrcamentos(Sid).Count(o => o.Id == primeiro.Id || o.Id == segundo.Id));

            // Both budgets are deleted, the later version first.
            servico.ExcluiOrcamento(Sid, segundo.Id);
            servico.ExcluiOrcamento(Sid, primeiro.Id);
        }

        [Fact]
        public void PermissoesRepetidasOuDeUsuarioInexistenteRecusadasESaemComOPerfilEOUsuario()
        {
            // Each profile gets a feature permission once. Folders are shared only with existing
            // users, and a deleted user's folder shares go with them. A profile without users is
            // deleted with its permissions.
            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            var perfil = administracao.SalvaPerfil(Sid, new Perfil { Nome = Unico("PERFIL") });
            // The interface element is inserted straight into the database, and the service's
            // cache is refreshed before the element is used in a permission.
            var elemento = HostFixture.NoBancoComTransacao(db => HostFixture.Insere(db, new ElementoDeInterface { Nome = Unico("TELA"), Disponivel = true }));
            administracao.AtualizaCache(Sid);

            // a feature permission is given once per profile
            administracao.SalvaPermissoes(Sid, new List<PermissaoPorFuncionalidadeBO> { new PermissaoPorFuncionalidadeBO { IdPerfil = perfil.Id, IdElementoDeInterface = elemento.Id } });
            var erro = Assert.ThrowsAny<FaultException>(() => administracao.SalvaPermissoes(Sid, new List<PermissaoPorFuncionalidadeBO> { new PermissaoPorFuncionalidadeBO { IdPerfil = perfil.Id, IdElementoDeInterface = elemento.Id } }));
            Assert.Equal("Permissão já cadastrada!", erro.Message);

            // a folder is shared with existing users only; a user leaves with the folders shared with him
            var pasta = administracao.SalvaPasta(Sid, new Pasta { Nome = Unico("PASTA") });
            // User id -1 matches no user, so the share is refused.
            erro = Assert.ThrowsAny<FaultException>(() => administracao.SalvaPermissoesDeAcessoAPasta(Sid, new List<PermissaoPasta> { new PermissaoPasta { IdPasta = pasta.Id, IdUsuario = -1, Selecionado = true } }));
            Assert.Equal("Usuário não encontrado!", erro.Message);
            // The user is saved through UsuarioDAO directly, as an inactive user of profile 1.
            var usuario = HostFixture.NoBancoComTransacao(db => new UsuarioDAO().Salva(new Usuario { Nome = Unico("USUARIO"), Senha = "x", Ativo = false, IdPerfil = 1 }));
            administracao.SalvaPermissoesDeAcessoAPasta(Sid, new List<PermissaoPasta> { new PermissaoPasta { IdPasta = pasta.Id, IdUsuario = usuario.Id, Selecionado = true } });
            Assert.Contains(administracao.ListaPermissoesDeAcessoAPasta(Sid, pasta.Id), p => p.IdUsuario == usuario.Id && p.Selecionado);
            administracao.ExcluiUsuario(Sid, usuario.Id);
            // After the user is deleted, the folder no longer lists a share for that id.
            Assert.DoesNotContain(administracao.ListaPermissoesDeAcessoAPasta(Sid, pasta.Id), p => p.IdUsuario == usuario.Id);

            // a profile without users is deleted with its permissions
            Assert.True(administracao.ExcluiPerfil(Sid, administracao.ConsultaPerfil(Sid, perfil.Id)));
            Assert.DoesNotContain(administracao.ListaPerfis(Sid), p => p.Id == perfil.Id);
        }

        [Fact]
        public void CadastrosDeSiglaOuNomeRepetidoRecusados()
        {
            var financeiro3 = host.Cliente<IFinanceiroService3>("FinanceiroService3");
            // The abbreviation is "Q" plus 5 upper-case hex digits, 6 characters in all.
            string sigla = "Q" + Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();
            string nome = Unico("ESTADO");
            var uf = financeiro3.SalvaUnidadeDaFederacao(Sid, new UnidadeDaFederacao { Sigla = sigla, Nome = nome });
            var erro = Assert.ThrowsAny<FaultException>(() => financeiro3.SalvaUnidadeDaFederacao(Sid, new UnidadeDaFederacao { Sigla = sigla, Nome = Unico("ESTADO") }));
            Assert.Equal("Já existe uma unidade federativa com esta sigla!", erro.Message);
            // Replacing the first letter with "R" gives an abbreviation that differs from the
            // saved one, so only the repeated name can cause this refusal.
            erro = Assert.ThrowsAny<FaultException>(() => financeiro3.SalvaUnidadeDaFederacao(Sid, new UnidadeDaFederacao { Sigla = "R" + sigla.Substring(1), Nome = nome }));
            Assert.Equal("Já existe uma unidade federativa com este nome!", erro.Message);
            // Only the first state matches either the abbreviation or the name, so neither refused
            // save was stored.
            Assert.Single(financeiro3.ListaUnidadesDaFederacao(Sid), u => u.Sigla == sigla || u.Nome == nome);
            // The state is deleted again. The document type and service below stay in the database
            // under their unique names.
            financeiro3.ExcluiUnidadeDaFederacao(Sid, uf);

            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            string tipo = Unico("TIPO");
            administracao.SalvaTipoDeDocumento(Sid, new TipoDeDocumento { Tipo = tipo });
            erro = Assert.ThrowsAny<FaultException>(() => administracao.SalvaTipoDeDocumento(Sid, new TipoDeDocumento { Tipo = tipo }));
            Assert.Equal("Já existe este tipo de documento!", erro.Message);

            var servicos = host.Cliente<IServicosService>("ServicosService");
            string servico = Unico("SERVICO");
            servicos.SalvaServico(Sid, new Servico { Nome = servico, Ativo = true, ValorUnitario = 100M });
            erro = Assert.ThrowsAny<FaultException>(() => servicos.SalvaServico(Sid, new Servico { Nome = servico, Ativo = true, ValorUnitario = 120M }));
            Assert.Equal("Já existe um serviço com o mesmo nome!", erro.Message);
        }

        [Fact]
        public void TicketRepetidoNaMesmaBalancaRecusadoENaOutraAceito()
        {
            // A ticket number is unique per scale: ticket 1 is refused a second time on one scale
            // but accepted on another.
            var estoques = host.Cliente<IEstoquesService2>("EstoquesService2");
            var cenario = CenarioDeEstoques.Do(host);
            // Each call saves a new scale with a unique name and a 4-character upper-case prefix,
            // authorised for user 1.
            Func<Balanca> novaBalanca = () => estoques.SalvaBalanca(Sid, new Balanca
            {
                IdEmpresa = cenario.Empresa.Id, Nome = Unico("BALANCA"), Prefixo = Guid.NewGuid().ToString("N").Substring(0, 4).ToUpper(), Ativa = true,
                NomeDoComputador = Unico("PC"), Comunicacao = "Serial", Porta = "COM1", NomeDoUsuarioBloqueador = string.Empty, IdsUsuariosAutorizados = new List<int> { 1 }
            });
            var hoje = DateTime.Today;
            // Every weighing built here is ticket 1 with a new Guid. Entry 42000 less exit 15000
            // gives the net 27000.
            Func<Balanca, Pesagem> ticket1 = balanca => new Pesagem
            {
                Guid = Guid.NewGuid().ToString(), IdBalanca = balanca.Id, IdEmpresa = cenario.Empresa.Id, NumeroDoTicket = 1, TipoDeMovimentacao = "Recepção", NomeDoMotorista = Unico("MOTORISTA"),
                PrimeiraPlaca = "ABC1234", DataEHoraDaEntrada = hoje.AddHours(8), DataEHoraDaSaida = hoje.AddHours(9), PesoNaEntrada = 42000, PesoNaSaida = 15000, PesoLiquido = 27000,
                DataEHoraDaEmissaoDoTicket = hoje.AddHours(9)
            };

            var balanca = novaBalanca();
            // Each scale is locked before its weighings are saved, here and for the second scale.
            estoques.BloqueiaBalanca(Sid, balanca.Id);
            Assert.Single(estoques.SalvaPesagens(Sid, new[] { ticket1(balanca) }, true));
            // The second ticket 1 has a new Guid, so the refusal comes from the ticket number on
            // this scale.
            var erro = Assert.ThrowsAny<FaultException>(() => estoques.SalvaPesagens(Sid, new[] { ticket1(balanca) }, true));
            Assert.Equal("Ticket já existe!", erro.Message);
            // The scale lists one weighing for today, so the refused save stored nothing.
            Assert.Single(estoques.ListaPesagensProxy(Sid, balanca.Id, hoje, hoje.AddDays(1)));

            // tickets are numbered per scale
            var outra = novaBalanca();
            estoques.BloqueiaBalanca(Sid, outra.Id);
            // The same ticket number on the second scale is accepted; this call passes false as
            // the last argument.
            Assert.Single(estoques.SalvaPesagens(Sid, new[] { ticket1(outra) }, false));
            Assert.Single(estoques.ListaPesagensProxy(Sid, outra.Id, hoje, hoje.AddDays(1)));
        }

        [Fact]
        public void ItemDoImobilizadoComZeramentoDeHorimetroNaoEExcluido()
        {
            // A fixed asset whose hour meter or odometer has been reset cannot be deleted; a reset
            // of an unknown item is refused.
            var servico = host.Cliente<IImobilizadoService>("ImobilizadoService");
            var empresa = new EmpresaBO { Nome = Unico("EMPRESA"), RazaoSocial = Unico("RAZAO"), Natureza = "JURIDICA", CnpjCpf = new Random().Next(10000000, 99999999) + "000100", Ativa = true, Enderecos = new ExtendedBindingList<EmpresaBO.Endereco>() };
            int idEmpresa = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService").SalvaEmpresa(Sid, empresa).Id;
            int idCategoria = servico.SalvaCategoriaDeImobilizado(Sid, new CategoriaDeImobilizado { Nome = Unico("CATEGORIA") }).Id;
            string descricao = Unico("TRATOR");
            // The fleet code is the last 8 of the description's 10 random characters.
            int id = servico.SalvaItemDeImobilizado(Sid, new ItemDeImobilizadoBO
            {
                IdEmpresa = idEmpresa, IdCategoria = idCategoria, Descricao = descricao, Marca = "MARCA", Modelo = "MODELO", CodigoDeFrota = descricao.Substring(descricao.Length - 8),
                AnoDeFabricacao = 2020, DataDeAquisicao = new DateTime(2021, 1, 15), IdContaContabil = host.NovaContaContabil("DEVEDORA").Id, IdUnidadeDeMedida = 1, Quantidade = 1,
                ValorDeAquisicao = 120000m, ValorAtual = 120000m, Ativo = true, ConsomeCombustivel = true, UnidadeDeTrabalho = "HORA"
            }).Id;

            // Item id -1 matches no item, so the reset is refused.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ZeraHorimetroOdometro(Sid, -1, DateTime.Today));
            Assert.Equal("Item do imobilizado não encontrado!", erro.Message);

            // the reset is the item's history: the item is kept
            servico.ZeraHorimetroOdometro(Sid, id, DateTime.Today);
            erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiItemDeImobilizado(Sid, id));
            Assert.Equal("Item possui histórico. Exclusão não permitida!", erro.Message);
            // The item can still be consulted after the refused delete.
            Assert.NotNull(servico.ConsultaItemDeImobilizado(Sid, id));
        }

        /// <summary>AnoAgricola_UK01, Tag_UK01, TabelaDeCustosDeRecepcao_UK01, CustoDeArmazenagem_UK01: what is already there is refused.</summary>
        [Fact]
        public void AnoTagTabelaECustosRepetidosSaoRecusados()
        {
            // A repeated crop year, tag, receiving-cost table or storage-cost calculation is
            // refused.
            var contabilidade = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService");
            // The initial year is drawn from 9000 to 9999, a range apart from the other crop-year
            // test's 1100 to 1899, so the two never draw the same year.
            int inicial = Sorteio.Next(9000, 10000);
            contabilidade.SalvaAnoAgricola(Sid, new AnoAgricolaBO { AnoInicial = inicial, AnoFinal = inicial + 1, Ativo = true });
            var erro = Assert.ThrowsAny<FaultException>(() => contabilidade.SalvaAnoAgricola(Sid, new AnoAgricolaBO { AnoInicial = inicial, AnoFinal = inicial + 1, Ativo = true }));
            Assert.Equal("Ano já cadastrado!", erro.Message);

            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            Func<string, TagBO> tag = nome => new TagBO { Nome = nome, Valores = new List<TagBO.ValorDeTag>(), Associacoes = new List<TagBO.Associacao>() };
            string nomeDaTag = Unico("TAG");
            administracao.SalvaTag(Sid, tag(nomeDaTag));
            erro = Assert.ThrowsAny<FaultException>(() => administracao.SalvaTag(Sid, tag(nomeDaTag)));
            Assert.Equal("Tag já existe!", erro.Message);

            var graos = host.Cliente<IGraosService>("GraosService");
            var cenario = CenarioDeEstoques.Do(host);
            int idItem = cenario.NovoItem("MILHO", TipoDeEstoque.ProdutoAgricola), idLocal = cenario.NovoLocal("SILO");
            // Each table built here has one humidity band, 0% at 10 per tonne, for the new corn
            // item.
            Func<string, TabelaDeCustosDeRecepcaoBO> tabela = nome => new TabelaDeCustosDeRecepcaoBO { IdItemDeEstoque = idItem, Nome = nome, Ativa = true, Faixas = new List<TabelaDeCustosDeRecepcaoBO.Faixa> { new TabelaDeCustosDeRecepcaoBO.Faixa { Umidade = 0M, CustoPorTonelada = 10M } } };
            string nomeDaTabela = Unico("RECEPCAO");
            int idTabela = graos.SalvaTabelaDeCustosDeRecepcao(Sid, tabela(nomeDaTabela)).Id;
            erro = Assert.ThrowsAny<FaultException>(() => graos.SalvaTabelaDeCustosDeRecepcao(Sid, tabela(nomeDaTabela)));
            Assert.Equal("Tabela já existe!", erro.Message);

            // The range covers the first fortnight of January 2030 and, through Clona and
            // AdicionaQuinzena(1), the fortnight after it.
            var quinzena = new Quinzena { Ano = 2030, Mes = 1, Numero = 1 };
            var seguinte = quinzena.Clona();
            seguinte.AdicionaQuinzena(1);
            var parametros = new ParametrosCustosDeArmazenagemDTO { TaxaDeArmazenagem = 1M, QuinzenaInicial = quinzena, QuinzenaFinal = seguinte, IdItemDeEstoque = idItem, IdTabelaDeCustosDeRecepcao = idTabela, IdsLocaisDeArmazenagem = new List<int> { idLocal } };
            // The first calculation succeeds. Repeating it with the same parameters is refused.
            graos.CalculaCustosDeArmazenagem(Sid, parametros);
            erro = Assert.ThrowsAny<FaultException>(() => graos.CalculaCustosDeArmazenagem(Sid, parametros));
            Assert.Equal("Custos já calculados anteriormente!", erro.Message);
            // The range yields two costs, and the refused repeat added none.
            Assert.Equal(2, graos.ListaCustosDeArmazenagem(Sid, idLocal, idItem, quinzena, seguinte).Count);
        }

        /// <summary>Lavoura_FK02/FK03/FK05 and ContaCorrente_FK04: the farm, field and crop of a planting, and the bank of an account, stay.</summary>
        [Fact]
        public void FazendaTalhaoCulturaEBancoEmUsoNaoSaoExcluidos()
        {
            // The farm, field and crop of a planting cannot be deleted, and neither can the bank
            // of an account.
            int idAno = CenarioDeEstoques.Do(host).IdAnoAgricola;
            // The farm, field, crop, cost centre and planting are inserted directly in one
            // transaction, and the planting ties them together.
            var lavoura = HostFixture.NoBancoComTransacao(db =>
            {
                var fazenda = HostFixture.Insere(db, new Fazenda { Nome = Unico("FAZENDA"), Ativa = 1 });
                var talhao = HostFixture.Insere(db, new Talhao { IdAnoAgricola = idAno, IdFazenda = fazenda.Id, Codigo = "T1", Nome = Unico("TALHAO"), AreaUtil = 10m });
                var cultura = HostFixture.Insere(db, new Cultura { Nome = Unico("CULTURA"), Ativo = true, IdUnidadeDeMedida = 1 });
                var centro = HostFixture.Insere(db, new CentroDeCusto { Nome = Unico("CC"), Ativo = true, Tipo = "A" });
                return HostFixture.Insere(db, new Lavoura { IdAnoAgricola = idAno, IdFazenda = fazenda.Id, IdTalhao = talhao.Id, IdCultura = cultura.Id, IdCentroDeCusto = centro.Id, Area = 10m, Situacao = true });
            });
            var planejamento = host.Cliente<IPlanejamentoAgricolaService>("PlanejamentoAgricolaService");

            var erro = Assert.ThrowsAny<FaultException>(() => planejamento.ExcluiFazenda(Sid, lavoura.IdFazenda));
            Assert.Equal("Fazenda possui lançamentos. Utilize a opção inativar!", erro.Message);
            string mensagem;
            // Unlike the farm, the field and the crop report their refusal through the out
            // parameter and throw nothing. Both stay listed.
            planejamento.ExcluiTalhao(Sid, lavoura.IdTalhao, out mensagem);
            Assert.Equal("Erro ao excluir o talhão.", mensagem);
            Assert.Contains(planejamento.ListaTalhoes(Sid), t => t.Id == lavoura.IdTalhao);
            planejamento.ExcluiCulturaDTO(Sid, new EditaCulturaDTO { IdCultura = lavoura.IdCultura }, out mensagem);
            Assert.Equal("Esta cultura não pode ser excluída porque possui histórico no sistema.\nUtilize o botão Desativar.", mensagem);
            Assert.Contains(planejamento.ListaCulturas(Sid), c => c.Id == lavoura.IdCultura);

            var financeiro = host.Cliente<IFinanceiroService>("FinanceiroService");
            // A new account of a new company gives a bank in use.
            var conta = host.NovaContaCorrente(NovaEmpresa().Id);
            // ExcluiBanco throws no fault here, yet the bank is still listed afterwards.
            financeiro.ExcluiBanco(Sid, financeiro.ListaBancos(Sid).Single(b => b.Id == conta.IdBanco));
            Assert.Contains(financeiro.ListaBancos(Sid), b => b.Id == conta.IdBanco);
        }

        /// <summary>Talhao_FK01/FK02 and Variedade_FK01: a farm or crop year with fields and a crop with varieties stay; an unused farm goes.</summary>
        [Fact]
        public void FazendaEAnoComTalhoesECulturaComVariedadesNaoSaoExcluidos()
        {
            // A farm or crop year that has fields cannot be deleted, nor can a crop that has
            // varieties. An unused farm is deleted.
            var contabilidade = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService");
            int inicial = Sorteio.Next(1100, 1900);
            int idAno = contabilidade.SalvaAnoAgricola(Sid, new AnoAgricolaBO { AnoInicial = inicial, AnoFinal = inicial + 1, Ativo = true }).Id;
            var talhao = HostFixture.NoBancoComTransacao(db =>
            {
                var fazenda = HostFixture.Insere(db, new Fazenda { Nome = Unico("FAZENDA"), Ativa = 1 });
                return HostFixture.Insere(db, new Talhao { IdAnoAgricola = idAno, IdFazenda = fazenda.Id, Codigo = "T1", Nome = Unico("TALHAO"), AreaUtil = 10m });
            });
            // The crop and its variety are inserted in one transaction, the crop first so the
            // variety can take its id.
            var variedade = HostFixture.NoBancoComTransacao(db => HostFixture.Insere(db, new Variedade { Nome = Unico("VARIEDADE"), IdCultura = HostFixture.Insere(db, new Cultura { Nome = Unico("CULTURA"), Ativo = true, IdUnidadeDeMedida = 1 }).Id, Ativo = true, Ciclo = 120 }));
            int idSemUso = HostFixture.NoBancoComTransacao(db => HostFixture.Insere(db, new Fazenda { Nome = Unico("FAZENDA"), Ativa = 1 })).Id;
            var planejamento = host.Cliente<IPlanejamentoAgricolaService>("PlanejamentoAgricolaService");

            var erro = Assert.ThrowsAny<FaultException>(() => planejamento.ExcluiFazenda(Sid, talhao.IdFazenda));
            Assert.Equal("Fazenda possui lançamentos. Utilize a opção inativar!", erro.Message);
            erro = Assert.ThrowsAny<FaultException>(() => contabilidade.ExcluiAnoAgricola(Sid, idAno));
            // The crop year is refused because the field belongs to it.
            Assert.Equal("O ano possui histórico. Exclusão não permitida!", erro.Message);
            Assert.Contains(planejamento.ListaTalhoes(Sid), t => t.Id == talhao.Id);
            string mensagem;
            planejamento.ExcluiCulturaDTO(Sid, new EditaCulturaDTO { IdCultura = variedade.IdCultura }, out mensagem);
            Assert.Equal("Esta cultura não pode ser excluída porque possui histórico no sistema.\nUtilize o botão Desativar.", mensagem);
            Assert.Contains(planejamento.ListaCulturas(Sid), c => c.Id == variedade.IdCultura);

            // The farm with no field is deleted, which shows the refusals above come from the
            // dependent rows.
            planejamento.ExcluiFazenda(Sid, idSemUso);
            Assert.DoesNotContain(planejamento.ListaFazendas(Sid), f => f.Id == idSemUso);
        }

        /// <summary>ContaAReceber_FK06, VencimentoDeContratoDeVendaDeGraos_FK01, EntregaDeContratoDeVendaDeGraos_FK01, FixacaoDePreco_FK01: the rows go with their invoice or contract.</summary>
        [Fact]
        public void FaturaEContratoDeVendaExcluidosComSuasParcelasVencimentosEntregasEFixacoes()
        {
            // Deleting a sales invoice removes its receivables. Deleting a grain sales contract
            // removes its due dates, deliveries and price fixings.
            var vendas = host.Cliente<IVendasService>("VendasService");
            var cenario = CenarioDeComprasEVendas.Do(host);
            var fatura = vendas.SalvaFatura(Sid, new FaturaBO
            {
                TipoDeFatura = "Serviços", DataDeEmissao = DateTime.Today, IdEmpresa = cenario.Empresa.Id, IdCliente = cenario.Cliente.Id, Itens = new BindingList<FaturaBO.Item>(), Descontos = new BindingList<FaturaBO.Desconto>(),
                Duplicatas = new BindingList<FaturaBO.Duplicata> { new FaturaBO.Duplicata { NumeroParcela = "1/1", DataVencimento = DateTime.Today.AddDays(30), Valor = 150M } }
            });
            // Counts the receivables of the invoice directly in the table, outside the service.
            Func<int> parcelas = () => HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<ContaAReceber>().Count(c => c.IdFatura == fatura.Id));
            // The single instalment of 150 becomes one receivable, and deleting the invoice
            // removes it.
            Assert.Equal(1, parcelas());
            vendas.ExcluiFatura(Sid, fatura.Id);
            Assert.Equal(0, parcelas());

            // The contract has one empty delivery and one due date of 1000 units, worth 120 × 1000
            // = 120000.
            var contrato = vendas.SalvaContrato(Sid, new ContratoDeVendaDeGraos
            {
                IdAnoAgricola = cenario.IdAnoAgricola, DataDoContrato = DateTime.Today, Tipo = "Fixo", Criterio = "Peso de origem", ResponsabilidadeDoFrete = "Cliente", Numero = "CT-" + cenario.NovoNumero(),
                IdEmpresa = cenario.Empresa.Id, IdCliente = cenario.Cliente.Id, IdItemDeEstoque = cenario.IdItem, VolumeNegociado = 1000, PrecoDeVenda = 120M, Situacao = "Entregando", IdUnidadeDeNegocio = host.NovaUnidadeDeNegocio(),
                Entregas = new List<EntregaDeContratoDeVendaDeGraos> { new EntregaDeContratoDeVendaDeGraos() },
                Vencimentos = new List<VencimentoDeContratoDeVendaDeGraos> { new VencimentoDeContratoDeVendaDeGraos { Data = DateTime.Today.AddDays(60), Quantidade = 1000, ValorEstimado = 120000M } }
            });
            // A price fixing for 500 of the 1000 units is added after the contract is saved.
            vendas.SalvaFixacaoDePreco(Sid, new FixacaoDePreco { IdContrato = contrato.Id, NumeroDoContratoDeFixacao = "FX-1", Data = DateTime.Today, Tipo = "Preço flat em R$/sc", VolumeFixado = 500, PrecoFlat = 125M, FatorDeConversaoBushelSaca = 2.204622M });
            // Adds up the contract's due-date, delivery and price-fixing rows: 1 + 1 + 1 = 3
            // before the delete, 0 after it.
            Func<int> linhas = () => HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<VencimentoDeContratoDeVendaDeGraos>().Count(v => v.IdContratoDeVenda == contrato.Id)
                + WorkingUnit.GetDb().GetTable<EntregaDeContratoDeVendaDeGraos>().Count(e => e.IdContratoDeVenda == contrato.Id) + WorkingUnit.GetDb().GetTable<FixacaoDePreco>().Count(f => f.IdContrato == contrato.Id));
            Assert.Equal(3, linhas());
            // The contract passed to ExcluiContrato is read back first, so it is the stored
            // version.
            vendas.ExcluiContrato(Sid, vendas.ConsultaContrato(Sid, contrato.Id));
            Assert.Equal(0, linhas());
        }
    }
}
