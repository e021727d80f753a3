/*
 * Drives the grain service through a WCF client of the running host and checks both its replies
 * and the stock movements it writes. The purchase-and-sale scenario supplies the company,
 * supplier, item, crop year and ticket numbers. Crops, storages and farms of each test's own are
 * saved through the program's DAO or repository, inside a StartTransaction/CommitTransaction pair
 * run through HostFixture.NoBanco. Stock effects are read straight from the MovimentoDeEstoque
 * table, picked out by Origem and by the ticket or storage id. Most tests end by deleting what
 * they saved and checking that it is gone, including the stock movements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.type;
using Domain.vo;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>The grain jobs of IGraosService, through a WCF client of the running host.</summary>
    [Collection("Host")]
    public class GraosTests
    {
        private readonly HostFixture host;
        private readonly IGraosService servico;
        private readonly CenarioDeComprasEVendas cenario;

        public GraosTests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IGraosService>("GraosService");
            // One scenario is shared by the whole run, so ids and numbers are taken from it rather
            // than hard-coded.
            cenario = CenarioDeComprasEVendas.Do(host);
        }

        private string Sid
        {
            get { return host.SessionId; }
        }

        private static string Unico(string prefixo)
        {
            // Unlike the fleet tests' helper, the hex suffix keeps its lower case.
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>A crop of this test's own, saved with the program's own DAO.</summary>
        private static Cultura NovaCultura()
        {
            // The transaction is opened before the DAO save and committed before the crop is
            // returned, so the service can see the new row.
            return HostFixture.NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                var cultura = DAO<Cultura>.Save(new Cultura { Nome = Unico("SOJA"), Comercial = 1, Ativo = true, IdUnidadeDeMedida = 1, FatorDeConversaoBushelSaca = 2.2046M, PesoEspecifico = 750 });
                WorkingUnit.CommitTransaction();
                return cultura;
            });
        }

        [Fact]
        public void TabelaDeClassificacaoSalvaConsultadaListadaEExcluida()
        {
            var cultura = NovaCultura();
            string nome = Unico("TABELA SOJA");
            // One moisture variable with two tolerance bands and an empty deduction list, to check
            // that the nested lists survive the round trip.
            var tabela = new TabelaDeClassificacaoDeGraosDTO
            {
                IdCultura = cultura.Id,
                Nome = nome,
                Ativa = true,
                Variaveis = new List<TabelaDeClassificacaoDeGraosDTO.Variavel>
                {
                    new TabelaDeClassificacaoDeGraosDTO.Variavel
                    {
                        Sequencia = 1,
                        Nome = "Umidade",
                        Parametros = new List<TabelaDeClassificacaoDeGraosDTO.Parametro>
                        {
                            new TabelaDeClassificacaoDeGraosDTO.Parametro { Tolerancia = 14M, Desconto = 0M },
                            new TabelaDeClassificacaoDeGraosDTO.Parametro { Tolerancia = 15M, Desconto = 1.5M }
                        },
                        Deducoes = new List<TabelaDeClassificacaoDeGraosDTO.Deducao>()
                    }
                }
            };
            int id = servico.SalvaTabelaDeClassificacao(Sid, tabela).Id;
            Assert.True(id > 0);

            var consultada = servico.ConsultaTabelaDeClassificacao(Sid, id);
            Assert.Equal(nome, consultada.Nome);
            // A single variable must come back, still holding both parameter rows.
            Assert.Equal(2, Assert.Single(consultada.Variaveis).Parametros.Count);
            Assert.Contains(servico.ListaTabelasDeClassificacaoDTO(Sid), t => t.Id == id && t.NomeDaCultura == cultura.Nome);
            // The proxy listing names the table by IdTabela rather than Id.
            Assert.Contains(servico.ListaTabelasDeClassificacaoProxy(Sid), t => t.IdTabela == id);

            servico.ExcluiTabelaDeClassificacao(Sid, id);
            Assert.DoesNotContain(servico.ListaTabelasDeClassificacaoDTO(Sid), t => t.Id == id);
        }

        /// <summary>A grain storage of its own (the program's own repository), so stock balances start empty.</summary>
        private int NovoLocal()
        {
            // A new storage holds no grain yet, so every movement or balance a test reads in it
            // comes from that test.
            return HostFixture.NoBanco(() =>
            {
                // User 1 is authorized on the storage.
                var local = new LocalDeArmazenagemBO { Nome = Unico("SILO"), IdEmpresa = cenario.Empresa.Id, ArmazenaGraos = true, IdsUsuariosAutorizados = new List<int> { 1 } };
                WorkingUnit.StartTransaction();
                new BusinessObjects.repository.LocalDeArmazenagemRepository().SalvaLocal(local);
                WorkingUnit.CommitTransaction();
                // The id is read from the object after the repository save and commit.
                return local.Id;
            });
        }

        /// <summary>A farm of the scenario's company: a load ticket belongs to the company of its farm.</summary>
        private int NovaFazenda()
        {
            return HostFixture.NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                // The farm belongs to the scenario's company, which the transfer ticket's company
                // is taken from.
                var fazenda = DAO<Fazenda>.Save(new Fazenda { IdEmpresa = cenario.Empresa.Id, Nome = Unico("FAZENDA"), IdUnidadeDeNegocio = 1, Ativa = 1 });
                WorkingUnit.CommitTransaction();
                return fazenda.Id;
            });
        }

        private static List<MovimentoDeEstoque> MovimentosDoRomaneio(int idRomaneio)
        {
            // A ticket's movements are the rows with Origem "Romaneio" whose IdOrigem is the
            // ticket's id.
            return HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<MovimentoDeEstoque>().Where(m => m.Origem == "Romaneio" && m.IdOrigem == idRomaneio).ToList());
        }

        /// <summary>
        /// Gross weight is the net plus a 15000 tare, so net 30000 gives gross 45000; the
        /// clean-and-dry weight equals the net, and there are no discounts.
        /// </summary>
        private RomaneioDeEntradaDTO NovoRomaneioDeEntrada(int idLocal, int numero, int pesoLiquido, DateTime? entrada = null)
        {
            return new RomaneioDeEntradaDTO
            {
                DataDaEntrada = entrada ?? DateTime.Today,
                HoraDaEntrada = DateTime.Now,
                IdLocalDeArmazenagem = idLocal,
                NomeDoMotorista = "JOSE DA SILVA",
                IdItemDeEstoque = cenario.IdItem,
                IdAnoAgricola = cenario.IdAnoAgricola,
                Safra = "Safra",
                TipoDeOrigem = "TERCEIROS",
                IdProdutor = cenario.Fornecedor.Id,
                NumeroRomaneioOrigem = numero,
                NumeroNotaFiscalOrigem = numero.ToString(),
                PesoBruto = pesoLiquido + 15000,
                Tara = 15000,
                PesoLiquido = pesoLiquido,
                PesoLimpoESeco = pesoLiquido,
                ValorUnitario = 1M,
                Descontos = new List<RomaneioDeEntradaDTO.Desconto>()
            };
        }

        [Fact]
        public void RomaneioDeEntradaSalvoConsultadoEExcluido()
        {
            int idLocal = NovoLocal();
            int numero = cenario.NovoNumero();
            // Saving a receipt ticket must write exactly one ENTRADA into the storage for its net
            // weight.
            int id = servico.SalvaRomaneioDeEntrada(Sid, NovoRomaneioDeEntrada(idLocal, numero, 30000)).Id;
            Assert.True(id > 0);

            var consultado = servico.ConsultaRomaneioDeEntrada(Sid, id);
            Assert.Equal(numero, consultado.NumeroRomaneioOrigem);
            Assert.Equal(30000M, consultado.PesoLiquido);
            var entrada = Assert.Single(MovimentosDoRomaneio(id));
            Assert.Equal("ENTRADA", entrada.Natureza);
            Assert.Equal(idLocal, entrada.IdLocal);
            Assert.Equal(30000M, entrada.Quantidade);

            // Two more tickets go in through the batch save.
            servico.SalvaRomaneiosDeEntrada(Sid, new[] { NovoRomaneioDeEntrada(idLocal, cenario.NovoNumero(), 10000), NovoRomaneioDeEntrada(idLocal, cenario.NovoNumero(), 12000) });
            // Worked: 30000 + 10000 + 12000 = 52000 received by this storage.
            Assert.Equal(52000M, HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<MovimentoDeEstoque>().Where(m => m.Origem == "Romaneio" && m.IdLocal == idLocal).Sum(m => m.Quantidade)));

            // Deleting the first ticket removes its movement, and looking it up afterwards returns
            // null.
            servico.ExcluiRomaneio(Sid, id);
            Assert.Empty(MovimentosDoRomaneio(id));
            Assert.Null(servico.ConsultaRomaneioDeEntrada(Sid, id));
        }

        /// <summary>A transfer between two storages of this test: stock comes in at the origin by a receipt ticket, then a load ticket moves part of it.</summary>
        private Romaneio NovoRomaneioDeTransferencia(string safra, out int idOrigem, out int idDestino)
        {
            // 40000 is received at the origin first, so that moving 15000 out of it has stock to
            // draw on.
            idOrigem = NovoLocal();
            idDestino = NovoLocal();
            servico.SalvaRomaneioDeEntrada(Sid, NovoRomaneioDeEntrada(idOrigem, cenario.NovoNumero(), 40000));
            // The fiscal document number drops the "NF " prefix, keeping the random eight digits;
            // both sides weigh 25000 gross less 10000 tare, which is 15000 net.
            return new Romaneio
            {
                IdAnoAgricola = cenario.IdAnoAgricola,
                Safra = safra,
                IdItemDeEstoque = cenario.IdItem,
                Finalidade = "ARMAZENAGEM",
                TipoDeOrigem = "ARMAZÉM",
                NumeroNotaFiscalOrigem = Unico("NF").Substring(3),
                DataDaSaida = DateTime.Today,
                DataDaEntrada = DateTime.Today,
                IdLocalOrigem = idOrigem,
                IdLocalDestino = idDestino,
                IdFazenda = NovaFazenda(),
                NomeDoMotorista = "JOAO PEREIRA",
                PesoBrutoOrigem = 25000, TaraOrigem = 10000, PesoLiquidoOrigem = 15000, PesoLiquidoFinalOrigem = 15000,
                PesoBrutoDestino = 25000, TaraDestino = 10000, PesoLiquidoDestino = 15000, PesoLiquidoFinalDestino = 15000,
                IdUsuario = 1,
                DescontosNaOrigem = new System.ComponentModel.BindingList<DescontoEmRomaneio>(),
                DescontosNoDestino = new System.ComponentModel.BindingList<DescontoEmRomaneio>()
            };
        }

        [Fact]
        public void RomaneioDeTransferenciaSalvoConsultadoEExcluido()
        {
            int idOrigem, idDestino;
            var romaneio = NovoRomaneioDeTransferencia("Safra", out idOrigem, out idDestino);
            // Saving the transfer writes a 15000 SAIDA at the origin and a 15000 ENTRADA at the
            // destination.
            int id = servico.SalvaRomaneio(Sid, romaneio).Id;
            Assert.True(id > 0);

            var consultado = servico.ConsultaRomaneio(Sid, id);
            Assert.Equal(romaneio.NumeroNotaFiscalOrigem, consultado.NumeroNotaFiscalOrigem);
            var movimentos = MovimentosDoRomaneio(id);
            Assert.Equal(15000M, movimentos.Single(m => m.Natureza == "SAIDA" && m.IdLocal == idOrigem).Quantidade);
            Assert.Equal(15000M, movimentos.Single(m => m.Natureza == "ENTRADA" && m.IdLocal == idDestino).Quantidade);
            // The summary covers every ticket with this crop year and crop label, so only a lower
            // bound on the weight is checked.
            Assert.Contains(servico.ListaSumariosDosRomaneios(Sid), s => s.IdAnoAgricola == cenario.IdAnoAgricola && s.Safra == "Safra" && s.PesoLiquidoFinalDestino >= 15000);
            // The document number is random, so no other ticket shares it.
            Assert.Empty(servico.ListaRomaneiosComMesmoNumeroDeDocumento(Sid, consultado));

            servico.ExcluiRomaneio(Sid, id);
            Assert.Empty(MovimentosDoRomaneio(id));
        }

        [Fact]
        public void RomaneiosListados()
        {
            // Only checks that these listings come back, not what they hold.
            Assert.NotNull(servico.ListaSumariosDosRomaneios(Sid));
            Assert.NotNull(servico.ListaLocaisDeDestinoDosRomaneios(Sid));
            Assert.NotNull(servico.ListaMotoristas(Sid));
        }

        [Fact]
        public void CargasConsultadas()
        {
            Assert.NotNull(servico.ConsultaArvoreDeCargas(Sid));
            // A crop just created, so no loads are expected to exist for it.
            Assert.NotNull(servico.ListaCargasPorAnoSafraProduto(Sid, cenario.IdAnoAgricola, "Safra", NovaCultura().Id));
        }

        [Fact]
        public void RelatoriosDeGraosMontados()
        {
            // A crop label of this test's own, so the grain-movement report holds only this ticket
            // and is empty again after the delete.
            string safra = Unico("SAFRA");
            int idOrigem, idDestino;
            int id = servico.SalvaRomaneio(Sid, NovoRomaneioDeTransferencia(safra, out idOrigem, out idDestino)).Id;

            var movimentacao = Assert.Single(servico.ListaMovimentacaoDeGraos(Sid, cenario.IdAnoAgricola, safra));
            Assert.Equal(idOrigem, movimentacao.IdLocalOrigem);
            Assert.Equal("ARMAZENAGEM", movimentacao.Finalidade);
            Assert.Equal(15000, movimentacao.PesoLiquidoFinalDestino);
            Assert.NotNull(servico.ListaFretesDeSaida(Sid, cenario.IdAnoAgricola, safra));
            Assert.NotNull(servico.ListaDescontosPorCarga(Sid, cenario.IdItem, cenario.IdAnoAgricola));
            Assert.NotNull(servico.MontaRelatorioDeEvolucaoDeColheita(Sid, cenario.IdAnoAgricola, safra));
            Assert.NotNull(servico.MontaPainelDaRecepcaoDeGraos(Sid, DateTime.Today.AddDays(-7), DateTime.Today, new[] { cenario.IdItem }, new[] { idOrigem }));
            servico.ExcluiRomaneio(Sid, id);
            Assert.Empty(servico.ListaMovimentacaoDeGraos(Sid, cenario.IdAnoAgricola, safra));
        }

        [Fact]
        public void DeterminacoesDeUmidadeSalvasConsultadasEExcluidas()
        {
            string produto = Unico("MILHO");
            // Imports skip readings whose time is already stored, so each run takes its own time of day.
            var agora = new DateTime(2024, 2, 20).AddSeconds(new Random(Guid.NewGuid().GetHashCode()).Next(0, 20 * 3600));
            // The product name is unique, so the readings without a link can be counted exactly.
            int id = servico.SalvaDeterminacaoDeUmidade(Sid, new DeterminacaoDeUmidadeBO { DataEHora = agora, PlacaDoVeiculo = "ABC1D23", NumeroDaAmostra = 1, NomeDoProduto = produto, Umidade = 16.5M, Temperatura = 25M, PesoHectolitrico = 72M }).Id;
            Assert.True(id > 0);
            Assert.Equal(16.5M, servico.ConsultaDeterminacaoDeUmidade(Sid, id).Umidade);
            Assert.Contains(servico.ListaDeterminacoesDeUmidade(Sid, agora.Date, agora.Date), d => d.Id == id);
            Assert.Contains(servico.ListaDeterminacoesDeUmidadeSemVinculo(Sid, produto), d => d.Id == id);

            var lote = servico.SalvaDeterminacoesDeUmidade(Sid, new[]
            {
                new DeterminacaoDeUmidadeBO { DataEHora = agora.AddHours(1), PlacaDoVeiculo = "XYZ9K87", NumeroDaAmostra = 2, NomeDoProduto = produto, Umidade = 14M },
                new DeterminacaoDeUmidadeBO { DataEHora = agora.AddHours(2), PlacaDoVeiculo = "XYZ9K88", NumeroDaAmostra = 3, NomeDoProduto = produto, Umidade = 13M }
            }).ToList();
            Assert.Equal(2, lote.Count);
            // The first reading plus the two from the batch makes 3 without a link.
            Assert.Equal(3, servico.ListaDeterminacoesDeUmidadeSemVinculo(Sid, produto).Count);

            servico.ExcluiDeterminacaodeUmidade(Sid, id);
            Assert.DoesNotContain(servico.ListaDeterminacoesDeUmidade(Sid, agora.Date, agora.Date), d => d.Id == id);
        }

        [Fact]
        public void ArvoreEListaDeCustosDeArmazenagem()
        {
            Assert.NotNull(servico.CarregaArvoreDeCustosDeArmazenagem(Sid));
            var quinzena = new Quinzena { Ano = 2024, Mes = 1, Numero = 1 };
            // With -1 as the storage and the scenario's item, the fixed past fortnight must list
            // no costs.
            Assert.Empty(servico.ListaCustosDeArmazenagem(Sid, -1, cenario.IdItem, quinzena, quinzena));
        }

        [Fact]
        public void CustosDeArmazenagemCalculadosComQuebrasTecnicasLancadasEExcluidas()
        {
            // The stock scenario's group carries analytic stock and expense accounts, which the loss entry needs.
            var estoques = CenarioDeEstoques.Do(host);
            // The item and storage come from the stock scenario, whose accounts the shrinkage
            // entry posts to.
            int idItem = estoques.NovoItem("SOJA EM GRAOS", TipoDeEstoque.ProdutoAgricola);
            int idLocal = estoques.NovoLocal("ARMAZEM");
            // Shrinkage is charged on what came in two fortnights or more before.
            var entrada = new DateTime(2025, 3, 5);
            // The receipt ticket is pointed at the stock scenario's item before it is saved.
            var romaneio = NovoRomaneioDeEntrada(idLocal, cenario.NovoNumero(), 30000, entrada);
            romaneio.IdItemDeEstoque = idItem;
            servico.SalvaRomaneioDeEntrada(Sid, romaneio);
            // A single band, from moisture 0 at 10 per tonne, which every receipt falls into.
            int idTabela = servico.SalvaTabelaDeCustosDeRecepcao(Sid, new TabelaDeCustosDeRecepcaoBO { IdItemDeEstoque = idItem, Nome = Unico("RECEPCAO"), Ativa = true, Faixas = new List<TabelaDeCustosDeRecepcaoBO.Faixa> { new TabelaDeCustosDeRecepcaoBO.Faixa { Umidade = 0M, CustoPorTonelada = 10M } } }).Id;
            // The range starts two fortnights after the one the grain came in, and Clona lets the
            // final fortnight move one further on without moving the first.
            var inicial = new Quinzena(entrada);
            inicial.AdicionaQuinzena(2);
            var final = inicial.Clona();
            final.AdicionaQuinzena(1);

            servico.CalculaCustosDeArmazenagem(Sid, new ParametrosCustosDeArmazenagemDTO { PercentagemDeQuebraTecnica = 0.3M, TaxaDeArmazenagem = 1M, QuinzenaInicial = inicial, QuinzenaFinal = final, IdItemDeEstoque = idItem, IdTabelaDeCustosDeRecepcao = idTabela, IdsLocaisDeArmazenagem = new List<int> { idLocal } });
            // Both fortnights of the range: the second's base is less the first's shrinkage.
            var custos = servico.ListaCustosDeArmazenagem(Sid, idLocal, idItem, inicial, final).OrderBy(c => c.Quinzena.ToInteger).ToList();
            // Worked: 0.3% of 30000 is 90, so the second fortnight's base is 30000 − 90 = 29910;
            // the first's cost is 30 tonnes × 1 = 30.
            Assert.Equal(new[] { 30000, 29910 }, custos.Select(c => c.BaseDeCalculo));
            Assert.Equal(new[] { 90, 90 }, custos.Select(c => c.QuebraTecnica));
            Assert.Equal(new[] { 30M, 29M }, custos.Select(c => c.CustoArmazenagem));

            var ids = custos.Select(c => c.Id).ToList();
            // Posts each cost's shrinkage as stock exits, under the stock scenario's crop year,
            // cost account and cost centre.
            servico.SalvaQuebrasTecnicas(Sid, ids, estoques.IdAnoAgricola, estoques.IdContaDeCustos, estoques.IdCentroDeCusto);
            var quebras = HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<MovimentoDeEstoque>().Where(m => m.Origem == "Custo quebra técnica" && m.IdLocal == idLocal).ToList());
            Assert.All(quebras, q => Assert.Equal("SAIDA", q.Natureza));
            Assert.Equal(new[] { 90M, 90M }, quebras.Select(q => q.Quantidade));
            // The shrinkage movements are removed first, and then the cost lines themselves.
            servico.ExcluiQuebrasTecnicas(Sid, ids);
            Assert.Empty(HostFixture.NoBanco(() => WorkingUnit.GetDb().GetTable<MovimentoDeEstoque>().Where(m => m.Origem == "Custo quebra técnica" && m.IdLocal == idLocal).ToList()));

            servico.ExcluiCustosDeArmazenagem(Sid, ids);
            Assert.Empty(servico.ListaCustosDeArmazenagem(Sid, idLocal, idItem, inicial, final));
        }

        [Fact]
        public void TabelaDeCustosDeRecepcaoSalvaConsultadaEExcluida()
        {
            string nome = Unico("RECEPCAO");
            var tabela = new TabelaDeCustosDeRecepcaoBO
            {
                IdItemDeEstoque = cenario.IdItem,
                Nome = nome,
                Ativa = true,
                Faixas = new List<TabelaDeCustosDeRecepcaoBO.Faixa>
                {
                    new TabelaDeCustosDeRecepcaoBO.Faixa { Umidade = 14M, CustoPorTonelada = 10M },
                    new TabelaDeCustosDeRecepcaoBO.Faixa { Umidade = 18M, CustoPorTonelada = 15M }
                }
            };
            // Both moisture bands are saved along with the table and read back as two Faixas.
            int id = servico.SalvaTabelaDeCustosDeRecepcao(Sid, tabela).Id;
            Assert.True(id > 0);
            var consultada = servico.ConsultaTabelaDeCustosDeRecepcao(Sid, id);
            Assert.Equal(nome, consultada.Nome);
            Assert.Equal(2, consultada.Faixas.Count);
            Assert.Contains(servico.ListaTabelasDeCustosDeRecepcao(Sid), t => t.Id == id);
            servico.ExcluiTabelaDeCustosDeRecepcao(Sid, id);
            Assert.DoesNotContain(servico.ListaTabelasDeCustosDeRecepcao(Sid), t => t.Id == id);
        }
    }
}
