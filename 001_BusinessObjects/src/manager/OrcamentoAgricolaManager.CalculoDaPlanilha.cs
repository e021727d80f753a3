/*
 * Fills in the derived figures of an agricultural budget spreadsheet in place. The total crop area
 * for the filter is read first, along with the estimated production, and together they turn each
 * detail row's value into per-area and per-production figures. The group rows are then filled in a
 * fixed chain: gross revenue, taxes, net revenue, variable costs, contribution margin, fixed costs
 * and operating result. Every group and detail row also gets its share of gross revenue as a
 * percentage. The area comes from a LINQ to SQL query that joins crops to plots, using the data
 * context that WorkingUnit.GetDb returns.
 */
using System;
using System.Linq;
using Domain.entity;
using BusinessObjects.dataContext;
using Domain.dto;
using System.Data.Linq;


namespace BusinessObjects.manager {
    public partial class OrcamentoAgricolaManager {
        /// <summary>
        /// Mutates dto.Itens and returns nothing. The list must hold one group row for each of the
        /// seven group names used below, or FirstOrDefault returns null and the next assignment
        /// throws a NullReferenceException.
        /// </summary>
        private static void calculaPlanilhaDeOrcamentoAgricola(Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO filtro, PlanilhaDeOrcamentoAgricolaDTO dto) {
            decimal areaDasLavouras = getAreaDasLavouras(filtro);
            decimal producaoEstimadaDasLavouras = getProducaoEstimadaDasLavouras(filtro);

            // Example: a row worth 50000 over 100 units of area gets ValorPorUnidade 500, and with
            // production 5000 it gets ValorProduzido 10. A zero or negative divisor yields 0
            // instead of a division error.
            foreach (PlanilhaDeOrcamentoAgricolaDTO.ItemDTO item in dto.Itens.Where(c => !c.IsGrupo)){
                item.ValorPorUnidade = areaDasLavouras > 0 ? item.Valor / areaDasLavouras : 0;
                item.ValorProduzido = producaoEstimadaDasLavouras > 0 ? item.Valor / producaoEstimadaDasLavouras : 0;
            }


            #region RECEITAS
            // The group blocks are nested and run in this order because the derived groups
            // subtract totals computed in the outer blocks, and every percentage divides by the
            // gross revenue total in receitaBruta.
            string grupo = "RECEITA BRUTA";
            {
                // Group header rows are told apart from detail rows by IsGrupo, and matched by the
                // exact group name string.
                PlanilhaDeOrcamentoAgricolaDTO.ItemDTO receitaBruta = dto.Itens.FirstOrDefault(c => c.IsGrupo && c.Grupo == grupo);

                // A group with no detail rows sums to 0, because LINQ to Objects Sum returns 0 on
                // an empty sequence.
                receitaBruta.Valor = dto.Itens.Where(c => !c.IsGrupo && c.Grupo == grupo).Sum(c => c.Valor);
                // Summing per-unit values matches Valor divided by area whenever area is positive,
                // since every detail row shares the same divisor.
                receitaBruta.ValorPorUnidade = dto.Itens.Where(c => !c.IsGrupo && c.Grupo == grupo).Sum(c => c.ValorPorUnidade);
                receitaBruta.ValorProduzido = dto.Itens.Where(c => !c.IsGrupo && c.Grupo == grupo).Sum(c => c.ValorProduzido);
                // Gross revenue is the base of every percentage, so it is 100 by definition.
                receitaBruta.PercSobreReceita = 100;

                grupo = "IMPOSTOS";
                {
                    PlanilhaDeOrcamentoAgricolaDTO.ItemDTO impostos = dto.Itens.FirstOrDefault(c => c.IsGrupo && c.Grupo == grupo);
                    impostos.Valor = dto.Itens.Where(c => !c.IsGrupo && c.Grupo == grupo).Sum(c => c.Valor);
                    impostos.ValorPorUnidade = dto.Itens.Where(c => !c.IsGrupo && c.Grupo == grupo).Sum(c => c.ValorPorUnidade);
                    impostos.ValorProduzido = dto.Itens.Where(c => !c.IsGrupo && c.Grupo == grupo).Sum(c => c.ValorProduzido);
                    // Example: taxes of 10000 on gross revenue of 200000 give 5. A gross revenue
                    // of zero or less gives 0 for every percentage in this method.
                    impostos.PercSobreReceita = (receitaBruta.Valor > 0) ? (impostos.Valor / receitaBruta.Valor) * 100 : 0;

                    grupo = "RECEITA LIQUIDA";
                    {
                        PlanilhaDeOrcamentoAgricolaDTO.ItemDTO receitaLiquida = dto.Itens.FirstOrDefault(c => c.IsGrupo && c.Grupo == grupo);
                        // Derived groups subtract earlier totals instead of summing detail rows,
                        // so any detail rows tagged with this group name are ignored.
                        receitaLiquida.Valor = receitaBruta.Valor - impostos.Valor;
                        receitaLiquida.ValorPorUnidade = receitaBruta.ValorPorUnidade - impostos.ValorPorUnidade;
                        receitaLiquida.ValorProduzido = receitaBruta.ValorProduzido - impostos.ValorProduzido;
                        receitaLiquida.PercSobreReceita = (receitaBruta.Valor > 0) ? (receitaLiquida.Valor / receitaBruta.Valor) * 100 : 0;

                        #endregion

                        #region CUSTOS VARIAVEIS
                        grupo = "CUSTOS VARIAVEIS";
                        {
                            PlanilhaDeOrcamentoAgricolaDTO.ItemDTO custosVariaveis = dto.Itens.FirstOrDefault(c => c.IsGrupo && c.Grupo == grupo);
                            custosVariaveis.Valor = dto.Itens.Where(c => !c.IsGrupo && c.Grupo == grupo).Sum(c => c.Valor);
                            custosVariaveis.ValorPorUnidade = dto.Itens.Where(c => !c.IsGrupo && c.Grupo == grupo).Sum(c => c.ValorPorUnidade);
                            custosVariaveis.ValorProduzido = dto.Itens.Where(c => !c.IsGrupo && c.Grupo == grupo).Sum(c => c.ValorProduzido);
                            custosVariaveis.PercSobreReceita = (receitaBruta.Valor > 0) ? (custosVariaveis.Valor / receitaBruta.Valor) * 100 : 0;

                            #endregion

                            #region MARGEM DE CONTRIBUICAO

                            grupo = "MARGEM DE CONTRIBUICAO";
                            {
                                PlanilhaDeOrcamentoAgricolaDTO.ItemDTO margemDeContribuicao = dto.Itens.FirstOrDefault(c => c.IsGrupo && c.Grupo == grupo);
                                // Net revenue minus variable costs, for example 190000 - 80000 =
                                // 110000.
                                margemDeContribuicao.Valor = receitaLiquida.Valor - custosVariaveis.Valor;
                                margemDeContribuicao.ValorPorUnidade = receitaLiquida.ValorPorUnidade - custosVariaveis.ValorPorUnidade;
                                margemDeContribuicao.ValorProduzido = receitaLiquida.ValorProduzido - custosVariaveis.ValorProduzido;
                                margemDeContribuicao.PercSobreReceita = (receitaBruta.Valor > 0) ? (margemDeContribuicao.Valor / receitaBruta.Valor) * 100 : 0;

                                #endregion

                                #region CUSTOS FIXOS

                                grupo = "CUSTOS FIXOS";
                                {
                                    PlanilhaDeOrcamentoAgricolaDTO.ItemDTO custosFixos = dto.Itens.FirstOrDefault(c => c.IsGrupo && c.Grupo == grupo);
                                    custosFixos.Valor = dto.Itens.Where(c => !c.IsGrupo && c.Grupo == grupo).Sum(c => c.Valor);
                                    custosFixos.ValorPorUnidade = dto.Itens.Where(c => !c.IsGrupo && c.Grupo == grupo).Sum(c => c.ValorPorUnidade);
                                    custosFixos.ValorProduzido = dto.Itens.Where(c => !c.IsGrupo && c.Grupo == grupo).Sum(c => c.ValorProduzido);
                                    custosFixos.PercSobreReceita = (receitaBruta.Valor > 0) ? (custosFixos.Valor / receitaBruta.Valor) * 100 : 0;

                                    #endregion

                                    #region RESULTADO OPERACIONAL

                                    grupo = "RESULTADO OPERACIONAL";
                                    {
                                        PlanilhaDeOrcamentoAgricolaDTO.ItemDTO resultadoOperacional = dto.Itens.FirstOrDefault(c => c.IsGrupo && c.Grupo == grupo);
                                        // Example: a margin of 110000 minus fixed costs of 40000
                                        // gives 70000, which is 35 percent of a 200000 gross
                                        // revenue.
                                        resultadoOperacional.Valor = margemDeContribuicao.Valor - custosFixos.Valor;
                                        resultadoOperacional.ValorPorUnidade = margemDeContribuicao.ValorPorUnidade - custosFixos.ValorPorUnidade;
                                        resultadoOperacional.ValorProduzido = margemDeContribuicao.ValorProduzido - custosFixos.ValorProduzido;
                                        resultadoOperacional.PercSobreReceita = (receitaBruta.Valor > 0) ? (resultadoOperacional.Valor / receitaBruta.Valor) * 100 : 0;

                                        #endregion


                                        // This must run after receitaBruta.Valor is summed,
                                        // because every detail row, revenue rows included, is
                                        // measured against that total.
                                        foreach (PlanilhaDeOrcamentoAgricolaDTO.ItemDTO itemDTO in dto.Itens.Where(c => !c.IsGrupo)) {
                                            itemDTO.PercSobreReceita = (receitaBruta.Valor > 0) ? (itemDTO.Valor / receitaBruta.Valor) * 100 : 0;
                                        }

                                    }
                                }
                            }
                        }
                    }

                }
            }

        }

        private static decimal getAreaDasLavouras(Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO filtro) {
            AppDataContext db = WorkingUnit.GetDb();
            // The join exists only to reach Talhao.IdFazenda, so the plot's farm can be filtered.
            // The year, farm list and crop list filters are all required.
            IQueryable<Lavoura> query = db.GetTable<Lavoura>().Join(db.GetTable<Talhao>(), lavoura => lavoura.IdTalhao, talhao => talhao.Id, (lavoura, talhao) => new {
                                                                                                             lavoura = lavoura,
                                                                                                             talhao = talhao
                                                                                                         }).Where(h => h.lavoura.IdAnoAgricola == filtro.IdAno && filtro.IdsFazendas.Contains(h.talhao.IdFazenda) && filtro.IdsCulturas.Contains(h.lavoura.IdCultura))
                 .Select(h => h.lavoura);
            // The literal "Todas" means no season filter; any other value must match Lavoura.Safra
            // exactly.
            if (filtro.Safra != "Todas") {
                query = query.Where(c => c.Safra == filtro.Safra);
            }

            // An empty selection returns 0 before Sum runs. As SQL SUM, it would yield NULL on no
            // rows, and a non-nullable decimal cannot hold that. This costs a separate query to
            // the database.
            if (!query.Any())
                return 0;

            return query.Sum(c => c.Area);
        }
    }
}
