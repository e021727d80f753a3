/*
 * Builds two worksheets for one farm budget version, which is found from the filter's year and
 * level. The first lists fixed costs per accounting account, and the second lists taxes on revenue
 * per farm and crop, followed by a total row. Each method gets the data context from WorkingUnit
 * and resolves the version first. It then fills the item list of the DTO passed in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.dto;
using Domain.entity;
using Domain.view;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.manager
{
    public partial class OrcamentoAgricolaManager
    {
        private static void loadCustosFixos(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro,
            PlanilhaDeOrcamentoAgricolaDTO dto)
        {
            AppDataContext db = WorkingUnit.GetDb();
            VersaoDeOrcamentoAgricola versao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel);

            List<CustoFixoDeLavoura> custos =CustoFixoDeLavouraDAO.GetCustos(versao.Id, filtro).ToList();
            // Keeps "CUSTOS FIXOS" accounts that are either active and at the highest Grau among
            // all accounts, or already used by a fixed cost of this version. The second case keeps
            // accounts that hold costs even when they are inactive or not at that grade.
            var contas =
                db.GetTable<ContaContabil>()
                    .Where(
                        conta =>
                            conta.GrupoDeOrcamentoAgricola.Equals("CUSTOS FIXOS") && (conta.Ativa &&
                            conta.Grau == db.GetTable<ContaContabil>().Max(c => c.Grau) ||
                            (from custo in db.GetTable<CustoFixoDeLavoura>() where custo.IdVersao == versao.Id select custo.IdContaContabil).Distinct().Contains(conta.Id))).OrderBy(conta=>conta.Classificacao).Distinct().ToList();
            // Items are appended to dto.Itens without clearing it, so any rows already in the list
            // stay in place.
            foreach (ContaContabil conta in contas)
            {
                var item = new PlanilhaDeOrcamentoAgricolaDTO.ItemDTO()
                {
                    IdConta = conta.Id,
                    Grupo = "CUSTOS FIXOS",
                    Descricao = 7.Repeat(" ")+conta.Nome,
                    TipoDeCustoVariavel = conta.TipoDeCustoVariavel
                };
                // Valor adds the corporate and farm shares of each matching cost, so an account
                // with no costs keeps the default value.
                foreach (
                    CustoFixoDeLavoura custo in
                        custos.Where(custo => custo.IdContaContabil == conta.Id))
                {
                   item.Valor += custo.ValorRateioCorporativo +
                                 custo.ValorRateioFazenda;
                }
                dto.Itens.Add(item);
            }                            
            
        }

        private static void loadPlanilhaDeImpostosSobreReceita(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro,
            PlanilhaDeImpostosSobreReceitaDTO dto)
        {
            AppDataContext db = WorkingUnit.GetDb();
            VersaoDeOrcamentoAgricola versao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel);

            var impostos = db.GetTable<View_ImpostoPorFazendaECultura>()
                .Where(
                    imposto =>
                        imposto.IdAnoAgricola == filtro.IdAno && imposto.IdVersao == versao.Id &&
                        imposto.Safra.Equals(filtro.Safra) &&
                        (filtro.IdsCulturas.Contains(imposto.IdCultura.HasValue ? imposto.IdCultura.Value : 0)) &&
                        (filtro.IdsFazendas.Contains(imposto.IdFazenda)));

            // Replaces the list, so calling this again does not duplicate rows.
            dto.Itens = new BindingList<PlanilhaDeImpostosSobreReceitaDTO.ItemDTO>();
            // The query runs against the database only when this loop enumerates it.
            foreach (View_ImpostoPorFazendaECultura imposto in impostos)
            {
                var item = new PlanilhaDeImpostosSobreReceitaDTO.ItemDTO();
                item.IdFazenda = imposto.IdFazenda;
                item.NomeDaFazenda =  imposto.NomeDaFazenda;
                item.IdCultura = imposto.IdCultura.Value;
                item.NomeDaCultura = imposto.NomeDaCultura;
                item.ValorDaReceita = imposto.ReceitaBruta;
                item.Aliquota = imposto.Aliquota;
                item.PercBaseDeCalculo = imposto.PercBaseDeCalculo;
                item.PercDasDvendas = imposto.PercDasVendas;
                item.ValorDoImposto = imposto.ValorDoImposto;
                dto.Itens.Add(item);
            }
            // The total row sets Aliquota, PercBaseDeCalculo, PercDasDvendas and ValorDaReceita to
            // null and only sums ValorDoImposto. The IsTotal filter keeps total rows out of that
            // sum, and the sum is zero when no tax rows matched.
            var total = new PlanilhaDeImpostosSobreReceitaDTO.ItemDTO();
            total.NomeDaFazenda = "Total";
            total.IsTotal = true;
            total.Aliquota = null;
            total.PercBaseDeCalculo = null;
            total.PercDasDvendas = null;
            total.ValorDoImposto =
                dto.Itens.Where(c => !c.IsTotal).Sum(c => c.ValorDoImposto);
            total.ValorDaReceita = null;
            dto.Itens.Add(total);
        }
    }
}
