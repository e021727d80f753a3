/*
 * Tests the fixed-asset service over WCF: categories, items with components, hour-meter and
 * odometer readings, maintenance records and their reports, and bulk depreciation settings. Most
 * tests start with a company and a category of their own and save items built by NovoItem.
 * NovoItem gives each item a new analytic ledger account through the fixture and uses the GUID
 * part of the description as the fleet code. Names from Unico keep rows distinct on the shared
 * database. Each test then reads back through the listing and query operations, and removes what
 * it made where the service offers a delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using SelleZaDataServices.services;
using Domain.type;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>
    /// Joining the "Host" collection shares the one HostFixture (running hosts and session) with
    /// the other test classes, and xUnit does not run tests of one collection in parallel.
    /// </summary>
    [Collection("Host")]
    public class ImobilizadoTests
    {
        private readonly HostFixture host;
        private readonly IImobilizadoService servico;

        public ImobilizadoTests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IImobilizadoService>("ImobilizadoService");
        }

        /// <summary>
        /// Unlike the IRPF tests' helper, this one keeps the GUID characters lowercase, and
        /// NovoItem relies on them being the last eight characters.
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Fact]
        public void CategoriasDeImobilizadoAreSavedConsultedListedAndDeleted()
        {
            string nome = Unico("CATEGORIA");
            // A new category comes back with a nonzero Id. Saving the same object again after
            // renaming it must update that row, not insert a new one.
            var categoria = servico.SalvaCategoriaDeImobilizado(host.SessionId, new CategoriaDeImobilizado { Nome = nome });
            Assert.NotEqual(0, categoria.Id);
            Assert.Equal(nome, servico.ConsultaCategoriaDeImobilizado(host.SessionId, categoria.Id).Nome);
            Assert.Contains(servico.ListaCategoriasDeImobilizado(host.SessionId), c => c.Id == categoria.Id);
            categoria.Nome = nome + " B";
            categoria = servico.SalvaCategoriaDeImobilizado(host.SessionId, categoria);
            Assert.Equal(nome + " B", servico.ConsultaCategoriaDeImobilizado(host.SessionId, categoria.Id).Nome);
            servico.ExcluiCategoriaDeImobilizado(host.SessionId, categoria);
            // After deletion, a query for the Id is expected to return null rather than raise a
            // fault.
            Assert.Null(servico.ConsultaCategoriaDeImobilizado(host.SessionId, categoria.Id));
        }

        /// <summary>
        /// This one is seeded from the clock, unlike the GUID-seeded generators of the other test
        /// classes.
        /// </summary>
        private static readonly Random Sorteio = new Random();

        private int NovaEmpresa()
        {
            // The CNPJ is eight random digits plus "000100", which gives fourteen characters. Only
            // the new company's Id is returned.
            var empresa = new EmpresaBO { Nome = Unico("EMPRESA"), RazaoSocial = Unico("RAZAO"), Natureza = "JURIDICA", CnpjCpf = Sorteio.Next(10000000, 99999999).ToString() + "000100", Ativa = true, Enderecos = new ExtendedBindingList<EmpresaBO.Endereco>() };
            return host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService").SalvaEmpresa(host.SessionId, empresa).Id;
        }

        private ItemDeImobilizadoBO NovoItem(int idEmpresa, int idCategoria, string descricao, bool consomeCombustivel = true)
        {
            // The item is built but not saved. Each call makes a new ledger account through
            // host.NovaContaContabil, so a parent and its component never share one.
            return new ItemDeImobilizadoBO
            {
                IdEmpresa = idEmpresa, IdCategoria = idCategoria, Descricao = descricao, Marca = "MARCA", Modelo = "MODELO", CodigoDeFrota = descricao.Substring(descricao.Length - 8),
                AnoDeFabricacao = 2020, DataDeAquisicao = new DateTime(2021, 1, 15), IdContaContabil = host.NovaContaContabil("DEVEDORA").Id, IdUnidadeDeMedida = 1, Quantidade = 1,
                ValorDeAquisicao = 120000m, ValorAtual = 120000m, Ativo = true, ConsomeCombustivel = consomeCombustivel, UnidadeDeTrabalho = "HORA"
            };
        }

        [Fact]
        public void ItensDeImobilizadoAreSavedWithComponentsConsultedListedAndDeleted()
        {
            int idEmpresa = NovaEmpresa();
            int idCategoria = servico.SalvaCategoriaDeImobilizado(host.SessionId, new CategoriaDeImobilizado { Nome = Unico("CATEGORIA") }).Id;
            string descricao = Unico("TRATOR");
            var item = NovoItem(idEmpresa, idCategoria, descricao);
            // The component is saved in the same call as its parent, and it does not consume fuel,
            // so only the parent should appear in the fuel lists.
            item.Componentes = new List<ItemDeImobilizadoBO> { NovoItem(idEmpresa, idCategoria, Unico("PNEU"), false) };
            int id = servico.SalvaItemDeImobilizado(host.SessionId, item).Id;

            var consultado = servico.ConsultaItemDeImobilizado(host.SessionId, id);
            Assert.Equal(descricao, consultado.Descricao);
            Assert.Single(consultado.Componentes);
            // On reading back, the component points to its parent through IdItemPrincipal.
            Assert.Equal(id, consultado.Componentes[0].IdItemPrincipal);
            int idComponente = consultado.Componentes[0].Id;

            // Going by these assertions, the two flags choose active and inactive items. The main
            // list leaves components out, and an active item is missing from the inactive-only
            // list.
            Assert.Contains(servico.ListaItensDeImobilizado(host.SessionId, true, false), i => i.Id == id);
            Assert.DoesNotContain(servico.ListaItensDeImobilizado(host.SessionId, true, false), i => i.Id == idComponente);
            Assert.DoesNotContain(servico.ListaItensDeImobilizado(host.SessionId, false, true), i => i.Id == id);
            Assert.Contains(servico.ListaItensQueConsomemCombustivel(host.SessionId), i => i.Id == id);
            Assert.Contains(servico.ListaItensDeImobilizadoProxy(host.SessionId), i => i.Id == id && i.Id != 0);
            Assert.Contains(servico.ListaItensAtivosQueConsomemCombustivelProxy(host.SessionId), i => i.Id == id);
            var semComponentes = servico.ListaItensDeImobilizadoQueNaoPossuemComponentes(host.SessionId, idEmpresa);
            // The company is new, so it owns just these two items. The parent has a component,
            // which leaves exactly the component in this list.
            Assert.Equal(new[] { idComponente }, semComponentes.Select(i => i.Id));

            consultado.Ativo = false;
            servico.SalvaItemDeImobilizado(host.SessionId, consultado);
            // Saving the read-back object with Ativo false moves the parent into the inactive
            // list.
            Assert.Contains(servico.ListaItensDeImobilizado(host.SessionId, false, true), i => i.Id == id);

            servico.ExcluiItemDeImobilizado(host.SessionId, id);
            Assert.Null(servico.ConsultaItemDeImobilizado(host.SessionId, id));
            // Deleting the parent also removes its component.
            Assert.Null(servico.ConsultaItemDeImobilizado(host.SessionId, idComponente));

            // Assert.Throws needs this exact fault type, not a subtype. A second delete of the
            // same Id must fail with the service's "not found" message carrying that Id.
            var erro = Assert.Throws<FaultException<ExceptionDetail>>(() => servico.ExcluiItemDeImobilizado(host.SessionId, id));
            Assert.Equal(string.Format("Item {0} não encontrado!", id), erro.Message);
        }

        [Fact]
        public void HorimetroOdometroHistoryIsConsultedAndResetAtADate()
        {
            int idEmpresa = NovaEmpresa();
            int idCategoria = servico.SalvaCategoriaDeImobilizado(host.SessionId, new CategoriaDeImobilizado { Nome = Unico("CATEGORIA") }).Id;
            int id = servico.SalvaItemDeImobilizado(host.SessionId, NovoItem(idEmpresa, idCategoria, Unico("COLHEITADEIRA"))).Id;
            var historico = servico.ConsultaHistoricoDeHorimetroOdometro(host.SessionId, id);
            Assert.Equal(id, historico.Item.Id);
            // A newly saved item has no readings yet.
            Assert.Empty(historico.Leituras);

            // Resetting adds a single reading of 0 at the given date. The check compares only
            // .Date, so any time part the service stores is ignored.
            servico.ZeraHorimetroOdometro(host.SessionId, id, new DateTime(2026, 6, 1));
            var zerado = servico.ConsultaHistoricoDeHorimetroOdometro(host.SessionId, id);
            var leitura = Assert.Single(zerado.Leituras);
            Assert.Equal(new DateTime(2026, 6, 1), leitura.DataDeReferencia.Date);
            Assert.Equal(0m, leitura.Valor);
        }

        [Fact]
        public void ManutencoesDoAtivoFixoAreSavedConsultedReportedAndDeleted()
        {
            int idEmpresa = NovaEmpresa();
            int idCategoria = servico.SalvaCategoriaDeImobilizado(host.SessionId, new CategoriaDeImobilizado { Nome = Unico("CATEGORIA") }).Id;
            int idItem = servico.SalvaItemDeImobilizado(host.SessionId, NovoItem(idEmpresa, idCategoria, Unico("CAMINHAO"))).Id;
            var data = new DateTime(2026, 4, 20);
            string descricao = Unico("TROCA DE OLEO");
            // The record holds one line item whose value equals ValorTotal, 350.
            var manutencao = servico.PostManutencaoAtivoFixo(host.SessionId, new ManutencaoAtivoFixo
            {
                Tipo = ManutencaoAtivoFixo.TipoDeManutencaoAtivoFixo.Preventiva, IdItemDeImobilizado = idItem, DataReferencia = data, Descricao = descricao,
                Notas = "NF 123", ValorTotal = 350m, HorimetroOdometro = 1200, IdUsuario = 1, DataEHora = DateTime.Now,
                Itens = new System.ComponentModel.BindingList<ItemDeManutencaoAtivoFixo> { new ItemDeManutencaoAtivoFixo { Descricao = "OLEO", Quantidade = 10, Unidade = "L", Valor = 350m } }
            });
            Assert.NotEqual(0, manutencao.Id);

            var consultada = servico.GetManutencaoAtivoFixo(host.SessionId, manutencao.Id);
            Assert.Equal(descricao, consultada.Descricao);
            Assert.Single(consultada.Itens);
            // A window of one day on each side of the reference date must contain the record.
            Assert.Contains(servico.GetManutencoesAtivoFixo(host.SessionId, data.AddDays(-1), data.AddDays(1)), m => m.Id == manutencao.Id);

            // Both reports take the same window, and the detailed one is also filtered by item.
            Assert.Contains(servico.MontaRelatorioSinteticoDeManutencao(host.SessionId, data.AddDays(-1), data.AddDays(1)), v => v.IdItemDeImobilizado == idItem);
            Assert.Contains(servico.MontaRelatorioDetalhadoDeManutencao(host.SessionId, idItem, data.AddDays(-1), data.AddDays(1)), v => v.IdItemDeImobilizado == idItem);

            // Deletion takes the record object read back, not its Id.
            servico.DeleteManutencaoAtivoFixo(host.SessionId, consultada);
            Assert.DoesNotContain(servico.GetManutencoesAtivoFixo(host.SessionId, data.AddDays(-1), data.AddDays(1)), m => m.Id == manutencao.Id);
        }

        [Fact]
        public void ImobilizadoPorUnidadeDeNegocioReportsTheCompanysItems()
        {
            int idEmpresa = NovaEmpresa();
            int idCategoria = servico.SalvaCategoriaDeImobilizado(host.SessionId, new CategoriaDeImobilizado { Nome = Unico("CATEGORIA") }).Id;
            servico.SalvaItemDeImobilizado(host.SessionId, NovoItem(idEmpresa, idCategoria, Unico("PLANTADEIRA")));
            // The report covers only the new company with an empty business-unit list. It is
            // checked only for being non-null.
            var relatorio = servico.MontaRelatorioDoImobilizadoPorUnidadeDeNegocio(host.SessionId, new[] { idEmpresa }, new int[0]);
            Assert.NotNull(relatorio);
        }

        [Fact]
        public void DepreciationSettingsAreSavedInBulkAndTheRunListsTheItems()
        {
            int idEmpresa = NovaEmpresa();
            int idCategoria = servico.SalvaCategoriaDeImobilizado(host.SessionId, new CategoriaDeImobilizado { Nome = Unico("CATEGORIA") }).Id;
            int id1 = servico.SalvaItemDeImobilizado(host.SessionId, NovoItem(idEmpresa, idCategoria, Unico("SILO"))).Id;
            int id2 = servico.SalvaItemDeImobilizado(host.SessionId, NovoItem(idEmpresa, idCategoria, Unico("GALPAO"))).Id;
            var ids = new[] { id1, id2 };

            // Each setter applies one value to every Id in the array in a single call.
            servico.SalvaFrequenciaDeDepreciacao(host.SessionId, ids, "MENSAL");
            servico.SalvaVidaUtil(host.SessionId, ids, 120);
            servico.SalvaTaxaDeValorResidual(host.SessionId, ids, 10m);
            // Passing null for the depreciation account and cost centre leaves them empty, and the
            // loop checks the account is null afterwards.
            servico.SalvaContaContabilDepreciacao(host.SessionId, ids, null);
            servico.SalvaCentroDeCustoDepreciacao(host.SessionId, ids, null);
            foreach (int id in ids)
            {
                var item = servico.ConsultaItemDeImobilizado(host.SessionId, id);
                Assert.Equal("MENSAL", item.FrequenciaDeDepreciacao);
                Assert.Equal(120, item.VidaUtil);
                Assert.Equal(10m, item.TaxaDeValorResidual);
                Assert.Null(item.IdContaContabilDepreciacao);
            }

            // The monthly run for the end of November is checked only for returning a list.
            var depreciacoes = servico.ListaDepreciacoes(host.SessionId, "MENSAL", new DateTime(2026, 11, 30));
            Assert.NotNull(depreciacoes);
        }
    }
}
