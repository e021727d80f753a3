/*
 * Exercises the livestock operations of IPecuariaService end to end, each call passing the host
 * fixture's session id. Every test builds its own records under names made unique by Unico, so
 * tests sharing the "Host" collection and the same database do not hit the duplicate-name
 * refusals. NovoLocal creates a location under the stock scenario's company, with a business unit
 * created on first use and then reused. NovaCompra registers a purchase that brings tagged animals
 * into a location. The tests count, list, transfer and sell those animals, link the movements to
 * invoices, and delete them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using BusinessObjects.dao;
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
    /// <summary>The livestock jobs of IPecuariaService, through a WCF client of the running host.</summary>
    [Collection("Host")]
    public class PecuariaTests
    {
        private readonly HostFixture host;
        private readonly IPecuariaService servico;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own client proxy from
        /// the shared fixture.
        /// </summary>
        public PecuariaTests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IPecuariaService>("PecuariaService");
        }

        private string Sid
        {
            get { return host.SessionId; }
        }

        /// <summary>
        /// Appends a space and the first 10 hex digits of a new Guid, upper-cased; for example
        /// "PASTO" becomes "PASTO " followed by 10 characters. Uniqueness rests on the Guid alone.
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();
        }

        /// <summary>
        /// Static, so every test in the process shares it. Zero means no business unit has been
        /// created yet. The first NovoLocal call stores the id, and later calls reuse that unit.
        /// </summary>
        private static int idUnidadeDeNegocio;

        /// <summary>A new livestock location of the stock scenario's company (the service gives it its own cost centre).</summary>
        private LocalDePecuariaBO NovoLocal(string nome)
        {
            var cenario = CenarioDeEstoques.Do(host);
            // The business unit is written straight to the database through the repository, inside
            // its own transaction. Its Id is read only after the commit.
            if (idUnidadeDeNegocio == 0)
            {
                idUnidadeDeNegocio = HostFixture.NoBanco(() =>
                {
                    var unidade = new UnidadeDeNegocioBO { Nome = Unico("PECUARIA") };
                    WorkingUnit.StartTransaction();
                    new UnidadeDeNegocioRepository().SalvaUnidade(unidade);
                    WorkingUnit.CommitTransaction();
                    return unidade.Id;
                });
            }
            // Every location gets a newly created "BOI" stock item of type Produto, so two
            // locations never share a stock item.
            var local = new LocalDePecuariaBO
            {
                Nome = Unico(nome), IdEmpresa = cenario.Empresa.Id, IdItemDeEstoque = cenario.NovoItem("BOI", TipoDeEstoque.Produto), IdUnidadeDeNegocio = idUnidadeDeNegocio,
                IdUnidadeDeMedidaDaCapacidade = 1, Ativo = true
            };
            // The caller uses the object the service returns, not the one sent. The location test
            // relies on that object carrying the cost centre id the service assigned.
            return servico.SalvaLocalDePecuaria(Sid, local);
        }

        private MovimentoDeRebanhoDTO NovaCompra(LocalDePecuariaBO local, DateTime data, params string[] codigos)
        {
            // A new breed is saved on every call, because a second breed with the same name is
            // refused.
            var raca = servico.SalvaRacaAnimal(Sid, new RacaAnimalDTO { Nome = Unico("NELORE") });
            // Every tag code becomes one item with the same weight (200), value (2000) and age
            // (8), so assertions can check any animal against 200.
            var compra = new MovimentoDeRebanhoDTO
            {
                Data = data, IdLocal = local.Id, IdTipoDeMovimento = TipoDeMovimentoDeRebanhoVO.Compra.Id, NumeroDocumento = "GTA", PrecoUnitario = 10M, UnidadeDoPreco = "KG",
                Itens = codigos.Select(c => new MovimentoDeRebanhoDTO.Item { Codigo = c, Categoria = "Bezerro", IdRaca = raca.Id, Procedencia = "LEILAO", Peso = 200M, Valor = 2000M, Idade = 8 }).ToList()
            };
            return servico.SalvaMovimentoDeRebanho(Sid, compra);
        }

        [Fact]
        public void RacaAnimalSalvaConsultadaListadaEExcluida()
        {
            string nome = Unico("RACA");
            var raca = servico.SalvaRacaAnimal(Sid, new RacaAnimalDTO { Nome = nome });
            Assert.True(raca.Id > 0);
            Assert.Equal(nome, servico.ConsultaRacaAnimal(Sid, raca.Id).Nome);
            Assert.Contains(servico.ListaRacasAnimais(Sid), r => r.Id == raca.Id);

            // Saving a second breed with the same name fails on the client as a FaultException
            // carrying the service's message.
            var repetida = Assert.ThrowsAny<FaultException>(() => servico.SalvaRacaAnimal(Sid, new RacaAnimalDTO { Nome = nome }));
            Assert.Equal("Raça já cadastrada!", repetida.Message);

            servico.ExcluiRacaAnimal(Sid, raca.Id);
            Assert.DoesNotContain(servico.ListaRacasAnimais(Sid), r => r.Id == raca.Id);
            // A second delete of the same id is refused, and the message embeds the id.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiRacaAnimal(Sid, raca.Id));
            Assert.Equal(string.Format("Raça {0} não cadastrada!", raca.Id), erro.Message);
        }
        [Fact]
        public void LocalDePecuariaSalvoComCentroDeCustoConsultadoEExcluido()
        {
            var local = NovoLocal("PASTO");
            Assert.True(local.Id > 0);
            Assert.True(local.IdCentroDeCusto > 0);
            var consultado = servico.ConsultaLocalDePecuaria(Sid, local.Id);
            Assert.Equal(local.Nome, consultado.Nome);
            Assert.Equal(local.IdCentroDeCusto, consultado.IdCentroDeCusto);
            Assert.Contains(servico.ListaLocaisDePecuaria(Sid), l => l.Id == local.Id);

            // Saving the consulted object, which still carries its id, updates the existing row;
            // the new name is then read back by that same id.
            string novoNome = Unico("PASTO");
            consultado.Nome = novoNome;
            servico.SalvaLocalDePecuaria(Sid, consultado);
            Assert.Equal(novoNome, servico.ConsultaLocalDePecuaria(Sid, local.Id).Nome);

            servico.ExcluiLocalDePecuaria(Sid, local.Id);
            Assert.DoesNotContain(servico.ListaLocaisDePecuaria(Sid), l => l.Id == local.Id);
        }

        [Fact]
        public void CompraDeAnimaisListadaContadaEExcluida()
        {
            var local = NovoLocal("CURRAL");
            // The purchase is dated 20 days back. Counting on the day before gives 0 and counting
            // today gives 2, which shows the count depends on the date.
            var data = DateTime.Today.AddDays(-20);
            string a = Unico("BRINCO"), b = Unico("BRINCO");
            var compra = NovaCompra(local, data, a, b);
            Assert.True(compra.Id > 0);

            var consultada = servico.ConsultaMovimentoDeRebanho(Sid, compra.Id);
            Assert.Equal(2, consultada.Itens.Count);
            Assert.Contains(consultada.Itens, i => i.Codigo == a && i.Peso == 200M);
            // The window runs from one day before the purchase to today, so it holds the purchase.
            // Assert.Single shows it appears only once.
            var lista = servico.ListaMovimentacaoDeRebanho(Sid, local.Id, null, data.AddDays(-1), DateTime.Today);
            var linha = Assert.Single(lista.Movimentos, m => m.IdMovimento == compra.Id);
            Assert.Equal(2, linha.NumeroDeAnimaisEntrada);
            Assert.Equal(2, servico.ConsultaNumeroDeAnimaisNoLocal(Sid, local.Id, DateTime.Today));
            Assert.Equal(0, servico.ConsultaNumeroDeAnimaisNoLocal(Sid, local.Id, data.AddDays(-1)));
            // Both sides are sorted because the assertion does not depend on the order in which
            // the stock listing returns animals.
            Assert.Equal(new[] { a, b }.OrderBy(c => c), servico.ListaAnimaisEmEstoque(Sid, local.Id, DateTime.Today).Animais.Select(x => x.Codigo).OrderBy(c => c));

            var desempenho = servico.ListaDesempenhoPorAnimal(Sid, data.AddDays(-1), DateTime.Today);
            Assert.Contains(desempenho.Itens, i => i.Codigo == a && i.PesoDeEntrada == 200M);

            servico.ExcluiMovimentosDeRebanho(Sid, new[] { compra.Id });
            Assert.Equal(0, servico.ConsultaNumeroDeAnimaisNoLocal(Sid, local.Id, DateTime.Today));
            // Deleting an already-deleted id reports how many of the given ids were not found;
            // here one id is passed, so the message says 1.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiMovimentosDeRebanho(Sid, new[] { compra.Id }));
            Assert.Equal("1 movimento(s) não encontrado(s)!", erro.Message);

            // A purchase timestamped one hour into today is accepted and removed again. The counts
            // above, taken at midnight today, do not see it.
            var deHoje = NovaCompra(local, DateTime.Today.AddHours(1), Unico("BRINCO"));
            Assert.True(deHoje.Id > 0);
            servico.ExcluiMovimentosDeRebanho(Sid, new[] { deHoje.Id });
        }

        [Fact]
        public void TransferenciaDeAnimaisEntreLocais()
        {
            var origem = NovoLocal("RETIRO");
            var destino = NovoLocal("INVERNADA");
            string a = Unico("BRINCO"), b = Unico("BRINCO");
            NovaCompra(origem, DateTime.Today.AddDays(-10), a, b);
            // The transfer item refers to the animal by IdAnimal, so the animal's id, category and
            // breed are taken from the stock of the origin location.
            var animal = servico.ListaAnimaisEmEstoque(Sid, origem.Id, DateTime.Today).Animais.Single(x => x.Codigo == a);

            var transferencia = new TransferenciaDeAnimaisDTO
            {
                Data = DateTime.Today.AddDays(-2), IdLocalDeOrigem = origem.Id, IdLocalDeDestino = destino.Id, NumeroDocumento = "T1", UnidadeDoPreco = "KG",
                Itens = new List<TransferenciaDeAnimaisDTO.Item> { new TransferenciaDeAnimaisDTO.Item { IdAnimal = animal.Id, Codigo = a, Categoria = animal.Categoria, IdRaca = animal.IdRaca, Peso = 230M, Valor = 2300M } }
            };
            // The transfer of one of the two animals, two days back, leaves one animal in each
            // location as of today.
            var salva = servico.SalvaTransferenciaDeAnimais(Sid, transferencia);
            Assert.True(salva.Id > 0);
            Assert.Equal(1, servico.ConsultaNumeroDeAnimaisNoLocal(Sid, origem.Id, DateTime.Today));
            Assert.Equal(1, servico.ConsultaNumeroDeAnimaisNoLocal(Sid, destino.Id, DateTime.Today));
            Assert.Equal(a, servico.ListaAnimaisEmEstoque(Sid, destino.Id, DateTime.Today).Animais.Single().Codigo);

            var consultada = servico.ConsultaTransferenciaDeAnimais(Sid, salva.Id);
            Assert.Equal(destino.Id, consultada.IdLocalDeDestino);
            Assert.Equal(230M, Assert.Single(consultada.Itens).Peso);
        }

        [Fact]
        public void MovimentoDeRebanhoVinculadoEDesvinculadoDeNotas()
        {
            var local = NovoLocal("CONFINAMENTO");
            var compra = NovaCompra(local, DateTime.Today.AddDays(-4), Unico("BRINCO"));
            // a supplier's invoice and an outbound invoice of the scenario's company, to link the movements to
            var cenario = CenarioDeEstoques.Do(host);
            // One random number serves both invoices; the supplier invoice takes it as an int and
            // the outbound invoice as a string.
            int numero = new Random().Next(100000000, 2000000000);
            // Both invoices are saved straight through the DAO, each in its own transaction, not
            // through the service. The outbound invoice uses the scenario's supplier as its
            // customer.
            int idNota = HostFixture.NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                var notaDeFornecedor = DAO<NotaFiscalDeFornecedor>.Save(new NotaFiscalDeFornecedor { IdFornecedor = cenario.Fornecedor.Id, IdEmpresa = cenario.Empresa.Id, NumeroNotaFiscal = numero, DataDeEmissao = DateTime.Today, DataDeEntrada = DateTime.Today });
                WorkingUnit.CommitTransaction();
                return notaDeFornecedor.Id;
            });
            int idNotaDeSaida = HostFixture.NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                var notaDeSaida = DAO<NotaFiscalDeSaidaEntity>.Save(new NotaFiscalDeSaidaEntity { IdEmpresa = cenario.Empresa.Id, IdCliente = cenario.Fornecedor.Id, NumeroNotaFiscal = numero.ToString(), DataDeEmissao = DateTime.Today, DataDeSaida = DateTime.Today });
                WorkingUnit.CommitTransaction();
                return notaDeSaida.Id;
            });

            // The purchase starts unlinked. Linking moves it from the unlinked list to the
            // invoice's linked list, and unlinking empties that list, since the invoice holds
            // nothing else.
            Assert.Contains(servico.ListaMovimentosDeRebanhoNaoVinculadosANotaDeFornecedor(Sid), m => m.IdMovimento == compra.Id);
            servico.VinculaMovimentoDeRebanhoANotaDeFornecedor(Sid, compra.Id, idNota);
            Assert.Contains(servico.ListaMovimentosDeRebanhoVinculadosANotaDeFornecedor(Sid, idNota), m => m.IdMovimento == compra.Id);
            Assert.DoesNotContain(servico.ListaMovimentosDeRebanhoNaoVinculadosANotaDeFornecedor(Sid), m => m.IdMovimento == compra.Id);
            servico.DesvinculaMovimentoDeRebanhoDeNotaDeFornecedor(Sid, compra.Id);
            Assert.Empty(servico.ListaMovimentosDeRebanhoVinculadosANotaDeFornecedor(Sid, idNota));

            // The sale takes the same animals, found through their IdAnimal in the purchase, a day
            // before today. This leaves the location empty, and gives an outbound movement for the
            // outbound-invoice half.
            var venda = servico.SalvaMovimentoDeRebanho(Sid, new MovimentoDeRebanhoDTO
            {
                Data = DateTime.Today.AddDays(-1), IdLocal = local.Id, IdTipoDeMovimento = TipoDeMovimentoDeRebanhoVO.Venda.Id, NumeroDocumento = "V1", UnidadeDoPreco = "KG",
                Itens = servico.ConsultaMovimentoDeRebanho(Sid, compra.Id).Itens.Select(i => new MovimentoDeRebanhoDTO.Item { IdAnimal = i.IdAnimal, Codigo = i.Codigo, Categoria = i.Categoria, IdRaca = i.IdRaca, Peso = 260M, Valor = 2600M }).ToList()
            });
            Assert.Equal(0, servico.ConsultaNumeroDeAnimaisNoLocal(Sid, local.Id, DateTime.Today));
            Assert.Contains(servico.ListaMovimentosDeRebanhoNaoVinculadosANotaDeSaida(Sid), m => m.IdMovimento == venda.Id);
            servico.VinculaMovimentoDeRebanhoANotaDeSaida(Sid, venda.Id, idNotaDeSaida);
            Assert.Contains(servico.ListaMovimentosDeRebanhoVinculadosANotaDeSaida(Sid, idNotaDeSaida), m => m.IdMovimento == venda.Id);
            servico.DesvinculaMovimentoDeRebanhoDeNotaDeSaida(Sid, venda.Id);
            Assert.Empty(servico.ListaMovimentosDeRebanhoVinculadosANotaDeSaida(Sid, idNotaDeSaida));
            // An id of -1 matches no movement, so the unlink is refused with the service's
            // message.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.DesvinculaMovimentoDeRebanhoDeNotaDeSaida(Sid, -1));
            Assert.Equal("Movimento não encontrado!", erro.Message);
        }
    }
}
