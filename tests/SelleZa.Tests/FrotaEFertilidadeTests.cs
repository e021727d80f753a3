/*
 * Exercises the fleet and soil-fertility services end to end against the running host, through WCF
 * clients built in the constructor and called with the host's session id. Each test first inserts
 * the registers it depends on straight into the database inside one transaction, giving every name
 * a random suffix so that rows from earlier runs cannot collide. It then saves, lists, reads and
 * deletes through the service and checks the derived values: soil CTC and V, fill-up cost at the
 * tank's average cost, and fuel use per machine. The fuel tests refresh the service caches after
 * inserting rows and before the first save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>The jobs of IFrotaService and IFertilidadeDoSoloService through WCF clients of the running host.</summary>
    [Collection("Host")]
    public class FrotaEFertilidadeTests
    {
        private readonly HostFixture host;
        private readonly IFrotaService frota;
        private readonly IFertilidadeDoSoloService fertilidade;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets fresh clients from the
        /// shared host fixture.
        /// </summary>
        public FrotaEFertilidadeTests(HostFixture host)
        {
            this.host = host;
            frota = host.Cliente<IFrotaService>("FrotaService");
            fertilidade = host.Cliente<IFertilidadeDoSoloService>("FertilidadeDoSoloService");
        }

        /// <summary>
        /// Session id of the host's login, passed as the first argument of every service call.
        /// </summary>
        private string Sid
        {
            get { return host.SessionId; }
        }

        private static string Unico(string prefixo)
        {
            // Adds a space and the first eight hex digits of a new GUID in upper case, so each
            // run's names are distinct in a database shared between runs.
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        }

        // ---- IFertilidadeDoSoloService

        [Fact]
        public void SoilMacroAnalysesAreSavedListedPerFarmAndFieldAndDeleted()
        {
            // The fields are placed in the crop year that the purchase-and-sale scenario maps
            // today's date to.
            int idAno = CenarioDeComprasEVendas.AnoAgricola(DateTime.Today);
            // The farm and both fields are inserted in one transaction, and the lambda returns the
            // two fields to the test.
            var talhoes = HostFixture.NoBancoComTransacao(db =>
            {
                var fazenda = HostFixture.Insere(db, new Fazenda { Nome = Unico("FAZENDA"), Ativa = 1 });
                return new[]
                {
                    HostFixture.Insere(db, new Talhao { IdAnoAgricola = idAno, IdFazenda = fazenda.Id, Codigo = "T1", Nome = Unico("TALHAO"), AreaUtil = 10m }),
                    HostFixture.Insere(db, new Talhao { IdAnoAgricola = idAno, IdFazenda = fazenda.Id, Codigo = "T2", Nome = Unico("TALHAO"), AreaUtil = 20m })
                };
            });
            // The farm object stays inside the lambda, so its id is read back from a field.
            int idFazenda = talhoes[0].IdFazenda;

            // Only this analysis carries H+Al, K, Ca and Mg, so it is the one whose derived CTC
            // and V are checked.
            var analise = fertilidade.SalvaAnaliseDeSoloMacro(Sid, new AnaliseDeSoloMacro { IdTalhao = talhoes[0].Id, DataDaAmostragem = DateTime.Today.AddDays(-10), DataDoLaudo = DateTime.Today, NumeroDaAmostra = "A1", Profundidade = 20, PhCaCl2 = 5.2m, Hal = 3m, K = 0.2m, Ca = 4m, Mg = 1.5m });
            Assert.NotEqual(0, analise.Id);
            fertilidade.SalvaAnaliseDeSoloMacro(Sid, new AnaliseDeSoloMacro { IdTalhao = talhoes[1].Id, DataDaAmostragem = DateTime.Today.AddDays(-10), DataDoLaudo = DateTime.Today, NumeroDaAmostra = "A2", Profundidade = 20 });

            // The farm listing must hold both fields' samples; they are sorted because the
            // service's order is not asserted.
            Assert.Equal(new[] { "A1", "A2" }, fertilidade.ListaAnalisesDeSoloMacroPorFazenda(Sid, idFazenda).Select(a => a.NumeroDaAmostra).OrderBy(n => n));
            var doTalhao = Assert.Single(fertilidade.ListaAnalisesDeSoloMacroPorTalhao(Sid, talhoes[0].Id));
            Assert.Equal(5.2m, doTalhao.PhCaCl2);
            // CTC = H+Al + K + Ca + Mg; V = (K + Ca + Mg) / CTC
            Assert.Equal(8.7m, doTalhao.Ctc);
            // Worked: K + Ca + Mg = 0.2 + 4 + 1.5 = 5.7, and 5.7 / 8.7 = 0.65517…, so V comes back
            // as a percentage that rounds to 65.52.
            Assert.Equal(65.52m, Math.Round(doTalhao.V, 2));

            // Raising Ca from 4 to 5 gives CTC 3 + 0.2 + 5 + 1.5 = 9.7; saving the listed object
            // again must update it, and Assert.Single proves no second row was added.
            doTalhao.Ca = 5m;
            var alterada = fertilidade.SalvaAnaliseDeSoloMacro(Sid, doTalhao);
            Assert.Equal(9.7m, Assert.Single(fertilidade.ListaAnalisesDeSoloMacroPorTalhao(Sid, talhoes[0].Id)).Ctc);

            // Deleting the object returned by the update empties the field's list, while the farm
            // still lists the other field's sample.
            Assert.True(fertilidade.ExcluiAnaliseDeSoloMacro(Sid, alterada));
            Assert.Empty(fertilidade.ListaAnalisesDeSoloMacroPorTalhao(Sid, talhoes[0].Id));
            Assert.Single(fertilidade.ListaAnalisesDeSoloMacroPorFazenda(Sid, idFazenda));
        }

        // ---- IFrotaService

        /// <summary>
        /// A company, a fuel in a stock group, a tank the user may use holding 100 litres at 5.00, a crop year and a tractor:
        /// the registers of other services, made directly in the database.
        /// </summary>
        private class Frota
        {
            public Empresa Empresa;
            public ItemDeEstoque Combustivel;
            public LocalDeArmazenagem Tanque;
            /// <summary>
            /// The tractor burns fuel and counts hours; its fleet code "TR-01" is what the
            /// consumption report returns.
            /// </summary>
            public ItemDeImobilizado Trator;
            public AnoAgricola Ano;
        }

        /// <summary>
        /// With comEstoque false the tank gets no stock entry, which the refusal test depends on.
        /// </summary>
        private static Frota NovaFrota(bool comEstoque)
        {
            // the stock scenario's group has its stock account, as a fill-up's accounting needs
            int idGrupo = CenarioDeEstoques.Do(null).IdGrupo, idConta = CenarioDeEstoques.Do(null).IdContaContabil, idAno = CenarioDeEstoques.Do(null).IdAnoAgricola;
            return HostFixture.NoBancoComTransacao(db =>
            {
                var f = new Frota();
                f.Empresa = HostFixture.Insere(db, new Empresa { Nome = Unico("EMPRESA"), RazaoSocial = Unico("EMPRESA"), Ativa = true });
                f.Combustivel = HostFixture.Insere(db, new ItemDeEstoque { Nome = Unico("DIESEL"), Ativo = true, IdGrupo = idGrupo, IdUnidade = 4, IdTipo = 1 });
                f.Tanque = HostFixture.Insere(db, new LocalDeArmazenagem { Nome = Unico("TANQUE"), IdEmpresa = f.Empresa.Id, ArmazenaCombustivel = true });
                // Grants user 1, the user that the fill-ups are saved under, permission on the
                // tank.
                HostFixture.Insere(db, new PermissaoDeLocalDeArmazenagem { IdLocalDeArmazenagem = f.Tanque.Id, IdUsuario = 1 });
                var categoria = HostFixture.Insere(db, new CategoriaDeImobilizado { Nome = Unico("TRATORES") });
                f.Trator = HostFixture.Insere(db, new ItemDeImobilizado { Descricao = Unico("TRATOR"), CodigoDeFrota = "TR-01", IdEmpresa = f.Empresa.Id, IdCategoria = categoria.Id, DataDeAquisicao = DateTime.Today, Ativo = true, ConsomeCombustivel = true, IdContaContabil = idConta, IdUnidadeDeMedida = 4, Quantidade = 1, UnidadeDeTrabalho = "HORAS" });
                // The crop year is read from the stock scenario rather than inserted.
                f.Ano = db.GetTable<AnoAgricola>().Single(a => a.Id == idAno);
                if (comEstoque)
                {
                    // One ENTRADA of 100 litres worth 500, average cost 5, dated five days back so
                    // the stock already exists on the fill-up date.
                    HostFixture.Insere(db, new MovimentoDeEstoque { IdItem = f.Combustivel.Id, IdLocal = f.Tanque.Id, IdUsuario = 1, IdEmpresa = f.Empresa.Id, DataEHora = DateTime.Today.AddDays(-5), DataReferencia = DateTime.Today.AddDays(-5), Natureza = "ENTRADA", Quantidade = 100, Valor = 500, CustoMedio = 5, Origem = "TESTE", IdUnidadeDeMedida = 4, Multiplo = 1, NumeroDeVolumes = 100, IdUnidadeDeVolume = 4 });
                }
                return f;
            });
        }

        /// <summary>
        /// Builds an unsaved fill-up for today from the tank into the tractor; the debit account
        /// and cost centre come from the stock scenario.
        /// </summary>
        private static AbastecimentoDeCombustivel NovoAbastecimento(Frota f, decimal litros, int horimetro)
        {
            return new AbastecimentoDeCombustivel { IdAnoAgricola = f.Ano.Id, IdLocalDeArmazenagem = f.Tanque.Id, IdItemDeEstoque = f.Combustivel.Id, IdItemDeImobilizado = f.Trator.Id, DataReferencia = DateTime.Today, DataEHora = DateTime.Now, Quantidade = litros, HorimetroOdometro = horimetro, IdUsuario = 1,
                IdContaDebito = CenarioDeEstoques.Do(null).IdContaDeCustos, IdCentroDeCusto = CenarioDeEstoques.Do(null).IdCentroDeCusto };
        }

        [Fact]
        public void FuelFillUpsAreSavedAtAverageCostListedAndDeleted()
        {
            var f = NovaFrota(true);
            // the caches of stock items and groups are refreshed so that they hold the rows made behind them
            host.Cliente<IAdministracaoService>("AdministracaoService").AtualizaCache(Sid);

            var abastecimento = frota.SalvaAbastecimentoDeCombustivel(Sid, NovoAbastecimento(f, 40, 1200));
            Assert.NotEqual(0, abastecimento.Id);
            // Worked: 40 litres at the tank's average cost of 5 gives a total value of 200.
            Assert.Equal(200m, abastecimento.ValorTotal);
            Assert.Equal(5m, abastecimento.CustoMedio);
            Assert.Equal(1200, frota.ConsultaAbastecimentoDeCombustivel(Sid, abastecimento.Id).HorimetroOdometro);

            // Other tests also save fill-ups today, so the match is narrowed to this test's tank;
            // with 0 as the last argument the same fill-up must be absent.
            var listado = Assert.Single(frota.ListaAbastecimentosDeCombustivel(Sid, DateTime.Today, DateTime.Today, 1), a => a.IdLocalDeArmazenagem == f.Tanque.Id);
            Assert.Equal(abastecimento.Id, listado.Id);
            Assert.Equal(f.Trator.Descricao, listado.NomeDoItemDeImobilizado);
            Assert.DoesNotContain(frota.ListaAbastecimentosDeCombustivel(Sid, DateTime.Today, DateTime.Today, 0), a => a.Id == abastecimento.Id);

            frota.ExcluiAbastecimentoDeCombustivel(Sid, abastecimento.Id);
            Assert.DoesNotContain(frota.ListaAbastecimentosDeCombustivel(Sid, DateTime.Today, DateTime.Today, 1), a => a.Id == abastecimento.Id);
            // Deleting removes the fill-up's stock movement, so a second delete fails with this
            // fault message.
            Assert.Equal("Movimento de estoque não encontrado!", Assert.ThrowsAny<FaultException>(() => frota.ExcluiAbastecimentoDeCombustivel(Sid, abastecimento.Id)).Message);
        }

        [Fact]
        public void FuelFillUpBeyondTheTankStockIsRefused()
        {
            var f = NovaFrota(false);
            host.Cliente<IAdministracaoService>("AdministracaoService").AtualizaCache(Sid);

            // The tank has no stock at all, so a 40-litre fill-up must be refused with the item,
            // the tank and today's date in the message.
            var erro = Assert.ThrowsAny<FaultException>(() => frota.SalvaAbastecimentoDeCombustivel(Sid, NovoAbastecimento(f, 40, 1200)));
            Assert.Equal(string.Format("Estoque insuficiente de {0} em {1} no dia {2:dd/MM/yyyy}!", f.Combustivel.Nome, f.Tanque.Nome, DateTime.Today), erro.Message.Trim());
            // The refused save leaves nothing listed for this tank.
            Assert.DoesNotContain(frota.ListaAbastecimentosDeCombustivel(Sid, DateTime.Today, DateTime.Today, 1), a => a.IdLocalDeArmazenagem == f.Tanque.Id);
        }

        [Fact]
        public void FuelConsumptionIsReportedPerMachine()
        {
            var f = NovaFrota(true);
            host.Cliente<IAdministracaoService>("AdministracaoService").AtualizaCache(Sid);
            // Together, 40 + 25 = 65 litres stays within the 100 in the tank, so both fill-ups
            // save.
            frota.SalvaAbastecimentoDeCombustivel(Sid, NovoAbastecimento(f, 40, 1200));
            frota.SalvaAbastecimentoDeCombustivel(Sid, NovoAbastecimento(f, 25, 1250));

            // The two fill-ups collapse into a single line for the tractor: the litres are summed
            // to 65 and the meter runs from the first reading to the last, 1200 to 1250.
            var consumo = Assert.Single(frota.ListaConsumosDeCombustivel(Sid, DateTime.Today, DateTime.Today), c => c.IdItemDeImobilizado == f.Trator.Id);
            Assert.Equal(65m, consumo.Consumo);
            Assert.Equal(1200, consumo.HorimetroOdometroInicial);
            Assert.Equal(1250, consumo.HorimetroOdometroFinal);
            Assert.Equal("TR-01", consumo.CodigoDeFrota);
        }
    }
}
