/*
 * Tests the crop-budget operations of the planning service over WCF. NovoFiltro builds a crop
 * year, cost centre and budget account through the services, takes its company from
 * CenarioDeEstoques.Do(host), and inserts the farm, field, crop and one 10 ha planting directly
 * with DAO<T>.Save in a committed transaction. Tests then load a budget sheet (which gives it a
 * version), allocate stock items or operations to the budget account with prices, enter
 * per-planting coefficients on the variable-cost sheet, and read the results back. The figures
 * checked are the input demand, the planting cost after a re-save, a copy of the budget and the
 * initial filter for a user with no preferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.vo;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>The crop budget jobs of IPlanejamentoAgricolaService2, through a WCF client of the running host.</summary>
    [Collection("Host")]
    public class OrcamentoAgricolaTests
    {
        private static readonly Random Sorteio = new Random(Guid.NewGuid().GetHashCode());

        private readonly HostFixture host;
        private readonly IPlanejamentoAgricolaService2 servico;

        public OrcamentoAgricolaTests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IPlanejamentoAgricolaService2>("PlanejamentoAgricolaService2");
        }

        /// <summary>
        /// Shorthand for the fixture's session id, which every service call needs.
        /// </summary>
        private string Sid
        {
            get { return host.SessionId; }
        }

        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        }

        /// <summary>
        /// A crop year of its own (through the services) with one summer planting of 10 ha (farm, field, crop and
        /// planting with a cost centre: rows no service creates), and the filter of a budget account of its own on it.
        /// </summary>
        private FiltroOrcamentoAgricolaDTO.FiltroDTO NovoFiltro(out Lavoura lavoura)
        {
            // A random start year between 1000 and 8999, with the final year one later, gives each
            // call its own crop year.
            int inicial = Sorteio.Next(1000, 9000);
            var contabilidade = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService");
            int idAno = contabilidade.SalvaAnoAgricola(Sid, new AnoAgricolaBO { AnoInicial = inicial, AnoFinal = inicial + 1, Ativo = true }).Id;
            int idCentro = contabilidade.SalvaCentroDeCusto(Sid, new CentroDeCusto { Nome = Unico("CC"), Ativo = true, Tipo = "A", IdUnidade = host.NovaUnidadeDeNegocio() }).Id;
            int idEmpresa = CenarioDeEstoques.Do(host).Empresa.Id;
            // The rows are saved in dependency order, because each Id feeds the next row: the farm
            // before the field, and the field and crop before the planting. The commit inside
            // NoBancoComTransacao makes them visible to the services.
            lavoura = HostFixture.NoBancoComTransacao(db =>
            {
                var fazenda = DAO<Fazenda>.Save(new Fazenda { IdEmpresa = idEmpresa, Nome = Unico("FAZENDA"), IdUnidadeDeNegocio = 1, Ativa = 1 });
                var talhao = DAO<Talhao>.Save(new Talhao { IdAnoAgricola = idAno, IdFazenda = fazenda.Id, Codigo = "T1", Nome = Unico("TALHAO"), AreaUtil = 10m });
                var cultura = DAO<Cultura>.Save(new Cultura { Nome = Unico("SOJA"), Comercial = 1, Ativo = true, IdUnidadeDeMedida = 1, FatorDeConversaoBushelSaca = 2.2046M, PesoEspecifico = 750 });
                // An area of 10 with coefficient 1 is what the demand check scales by: 2 per
                // hectare on 10 ha gives 20.
                return DAO<Lavoura>.Save(new Lavoura { IdAnoAgricola = idAno, Safra = "VERÃO", IdFazenda = fazenda.Id, IdTalhao = talhao.Id, IdCultura = cultura.Id, IdEmpresa = idEmpresa, IdCentroDeCusto = idCentro, Area = 10m, CoeficienteDeAjuste = 1m, Situacao = true });
            });
            return new FiltroOrcamentoAgricolaDTO.FiltroDTO
            {
                IdAno = idAno, Safra = "VERÃO", IdsEmpresas = new List<int> { idEmpresa }, IdsFazendas = new List<int> { lavoura.IdFazenda }, IdsCulturas = new List<int> { lavoura.IdCultura },
                IdContaContabil = host.NovaContaContabil("DEVEDORA").Id
            };
        }

        /// <summary>
        /// The budget gets a version of its year (not 0), an input of a stock group is priced through the account's
        /// composition, budgeted on the planting and shown in the input demand, and a copy lands in the year.
        /// </summary>
        [Fact]
        public void OrcamentoGanhaVersaoEInsumoPrecificadoChegaADemanda()
        {
            Lavoura lavoura;
            var filtro = NovoFiltro(out lavoura);
            // Loading the budget sheet for the filter gives the budget a version, expected to be
            // above 0.
            int idVersao = servico.LoadFormPlanilhaDeOrcamentoAgricola(Sid, filtro).IdVersao;
            Assert.True(idVersao > 0);

            var estoques = host.Cliente<IEstoquesService>("EstoquesService");
            // Tying the stock group to the budget account makes it appear among the account's
            // available groups.
            int idGrupo = estoques.SalvaGrupoDeEstoque(Sid, new GrupoDeEstoqueBO { Nome = Unico("GRUPO"), Ativo = true, IdContaContabil = filtro.IdContaContabil }).Id;
            int idItem = estoques.SalvaItemDeEstoque(Sid, new ItemDeEstoqueBO { Nome = Unico("ADUBO"), Ativo = true, IdGrupo = idGrupo, IdUnidade = 1, IdTipo = TipoDeEstoque.Insumo.Id }).Id;
            var composicao = servico.LoadFormComposicaoDeContaDeInsumo(Sid, filtro);
            var grupo = composicao.GruposDisponiveis.Single(g => g.IdGrupo == idGrupo);
            grupo.Itens.Single(i => i.IdItem == idItem).Preco = 5m;
            // The available list is emptied and the priced group moved to allocated before saving.
            // An empty error string means the save succeeded.
            composicao.GruposDisponiveis.Clear();
            composicao.GruposAlocados.Add(grupo);
            string erro;
            servico.SaveFormComposicaoDeContaDeInsumo(Sid, composicao, out erro);
            Assert.Equal("", erro);

            var planilha = servico.LoadFormPlanilhaDeCustosVariaveis(Sid, filtro);
            // Coeficientes is indexed by the Index of the item's column, so 2 is placed on this
            // planting's row under this input.
            planilha.Itens.Single(i => i.IdLavoura == lavoura.Id).Coeficientes[planilha.Colunas.Single(c => c.IdItemDeEstoque == idItem).Index] = 2m;
            servico.SaveFormPlanilhaDeCustosVariaveis(Sid, planilha, out erro);
            var demanda = servico.ListaDemandaDeInsumos(Sid, filtro.IdAno, "VERÃO", filtro.IdsEmpresas, filtro.IdsCulturas);
            // Demand is coefficient times area: 2 × 10 ha = 20.
            Assert.Equal(20m, demanda.Single(d => d.IdItemDeEstoque == idItem).Quantidade);

            // The copy must succeed, and afterwards an operational budget must exist in the year.
            Assert.True(servico.CopiaOrcamentoAgricola(Sid, 1, idVersao, out erro));
            Assert.True(servico.ExisteOrcamentoOperacional(Sid, filtro.IdAno));
        }

        /// <summary>Re-saving a variable-cost sheet keeps each operation column's coefficient on its own operation.</summary>
        [Fact]
        public void PlanilhaDeCustosVariaveisComDuasOperacoesResalvaSemMisturar()
        {
            Lavoura lavoura;
            var filtro = NovoFiltro(out lavoura);
            servico.LoadFormPlanilhaDeOrcamentoAgricola(Sid, filtro);
            bool ok;
            string erro;
            // Both operations are tied to the new budget account, so the composition has exactly
            // these two allocated, at indexes 0 and 1.
            foreach (var nome in new[] { "PLANTIO", "COLHEITA" })
                servico.SaveFormEditaOperacaoAgricola(Sid, new EditaOperacaoAgricolaDTO.OperacaoDTO { Nome = Unico(nome), IdUnidade = 1, IdContaContabil = filtro.IdContaContabil, Ativa = true }, out ok, out erro);
            var composicao = servico.LoadFormComposicaoDeContaDeServico(Sid, filtro);
            composicao.OperacoesDisponiveis.Clear();
            composicao.OperacoesAlocadas[0].Preco = 10m;
            composicao.OperacoesAlocadas[1].Preco = 30m;
            servico.SaveFormComposicaoDeContaDeServico(Sid, composicao, out erro);

            var planilha = servico.LoadFormPlanilhaDeCustosVariaveis(Sid, filtro);
            // The column priced 10 gets 20 and the other gets 1. The cost is then 20 × 10 + 1 × 30
            // = 230, while a swap between columns would give 20 × 30 + 1 × 10 = 610.
            planilha.Itens[0].Coeficientes = planilha.Colunas.Select(c => (decimal?)(c.Preco == 10m ? 20m : 1m)).ToList();
            servico.SaveFormPlanilhaDeCustosVariaveis(Sid, planilha, out erro);
            // Saving the reloaded sheet unchanged must keep each coefficient on its own operation,
            // which the 230 check confirms.
            servico.SaveFormPlanilhaDeCustosVariaveis(Sid, servico.LoadFormPlanilhaDeCustosVariaveis(Sid, filtro), out erro);
            Assert.Equal(230m, servico.LoadFormPlanilhaDeCustosVariaveis(Sid, filtro).Itens[0].CustoDaLavoura);
        }

        /// <summary>A user with no crop-year preference (a user of its own) gets the filter on year 0, not a fault.</summary>
        [Fact]
        public void FiltroInicialSemAnoPreferidoFicaNoAnoZero()
        {
            // The inactive user is saved directly through UsuarioDAO, so it has no crop-year
            // preference.
            var usuario = HostFixture.NoBancoComTransacao(db => new UsuarioDAO().Salva(new Usuario { Nome = Unico("USUARIO"), Senha = "x", Ativo = false, IdPerfil = 1 }));
            var filtro = servico.GetInitFiltroOrcamentoAgricola(Sid, usuario.Id);
            // Without a preference the filter comes back on year 0 with no year name, instead of a
            // fault.
            Assert.Equal(0, filtro.IdAno);
            Assert.Null(filtro.NomeAno);
        }
    }
}
