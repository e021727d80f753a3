/*
 * Computes and saves the variable-cost sheet and loads, computes and reapportions the fixed-cost
 * sheet of the agricultural budget. In both sheets the input rows are the items without IsTotal,
 * and their sums go into the row with IsTotal set, which each calculation expects to find.
 * Variable costs multiply each column price by the row's coefficient for that column. Fixed costs
 * split one corporate amount across rows by percentage. AplicaRateio derives those percentages
 * from the total row's area or revenue, then reruns the fixed-cost calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.entity;
using Domain.bo;

namespace BusinessObjects.manager
{
    public partial class OrcamentoAgricolaManager
    {
        /// <summary>
        /// The cost per area unit sums price times coefficient over all columns, with a null
        /// coefficient counted as zero. For example, prices 10 and 4 with coefficients 2 and null
        /// give 20; an area of 5 then gives CustoTotal 100.
        /// </summary>
        public static void CalculaPlanilhaDeCustosVariaveis(PlanilhaDeCustosVariaveisDTO dto)
        {
            foreach (var item in dto.Itens.Where(c => !c.IsTotal))
            {
                // The reset is needed because the loop accumulates with +=, so recalculating the
                // same dto would otherwise add to the old value.
                item.CustoDaLavoura = 0;
                foreach (var col in dto.Colunas)
                {
                    item.CustoDaLavoura += col.Preco * (item.Coeficientes[col.Index] ?? 0);
                }
                item.CustoTotal = item.CustoDaLavoura * item.AreaDaLavoura;
            }
            var total = dto.Itens.FirstOrDefault(c => c.IsTotal);
            total.AreaDaLavoura = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.AreaDaLavoura);
            total.CustoTotal = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.CustoTotal);
            // The total row's cost per area is an area-weighted average, total cost over total
            // area. It is set to zero when the area is zero so the division never runs.
            total.CustoDaLavoura = total.AreaDaLavoura > 0 ? total.CustoTotal / total.AreaDaLavoura : 0;
        }

        /// <summary>
        /// Writes one CustoVariavelDeLavoura for each pair of input row and column. It stops at the
        /// first failed save or delete and returns false with a message; records written before the
        /// failure stay written.
        /// </summary>
        public static bool SaveFormPlanilhaDeCustosVariaveis(PlanilhaDeCustosVariaveisDTO dto, out string errorMessage)
        {
            errorMessage = string.Empty;
            // All cost records for this version and account are loaded once. They are then matched
            // in memory by field, stock item and operation.
            var custos = CustoVariavelDeLavouraDAO.GetCustos(dto.IdVersao, dto.IdContaContabil).ToList();
            CustoVariavelDeLavoura custo;
            foreach (var itemDto in dto.Itens.Where(c => !c.IsTotal))
            {
                foreach (var colunaDto in dto.Colunas)
                {
                    // A record matches on field, stock item and operation, and the column's
                    // IdOperacao is stored as IdServico.
                    custo = custos.FirstOrDefault(c => c.IdLavoura == itemDto.IdLavoura && c.IdItemDeEstoque == colunaDto.IdItemDeEstoque && c.IdServico == colunaDto.IdOperacao);
                    if (custo == null)
                    {
                        custo = new CustoVariavelDeLavoura
                        {
                            IdVersao = dto.IdVersao,
                            IdLavoura = itemDto.IdLavoura,
                            IdContaContabil = dto.IdContaContabil,
                            IdItemDeEstoque = colunaDto.IdItemDeEstoque,
                            IdServico = colunaDto.IdOperacao
                        };
                    }
                    // The stored figures repeat the sheet calculation. Because NumeroDeAplicacoes
                    // is fixed at 1, cost per area is coefficient times price.
                    custo.CoeficienteDeUso = itemDto.Coeficientes[colunaDto.Index] ?? 0;
                    custo.NumeroDeAplicacoes = 1;
                    custo.PrecoDeCompra = colunaDto.Preco;
                    custo.CustoPorUnidadeDeArea = custo.CoeficienteDeUso * custo.NumeroDeAplicacoes * custo.PrecoDeCompra;
                    custo.CustoVariavelTotal = custo.CustoPorUnidadeDeArea * itemDto.AreaDaLavoura;

                    // Only a positive total is saved. A zero or negative total deletes an existing
                    // record (Id > 0) and creates nothing for a new one, so cleared cells leave no
                    // rows behind.
                    if (custo.CustoVariavelTotal > 0)
                    {
                        if (GenericDAO<CustoVariavelDeLavoura>.Save(custo).HasErrors)
                        {
                            errorMessage = "Erro ao salvar custo.";
                            return false;
                        }
                    }
                    else if (custo.Id > 0)
                    {
                        if (!GenericDAO<CustoVariavelDeLavoura>.Delete(custo))
                        {
                            errorMessage = "Erro ao excluir custo.";
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Version, area unit, account and corporate fixed cost are filled first.
        /// loadPlanilhaDeCustosFixos must then fill the rows before CalculaPlanilhaDeCustosFixos
        /// can split the cost across them.
        /// </summary>
        public static PlanilhaDeCustosFixosDTO LoadFormPlanilhaDeCustosFixos(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            var dto = new PlanilhaDeCustosFixosDTO();
            
            //VERSÃO
            dto.IdVersao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel).Id;

            //UNIDADE DE ÁREA
            dto.UnidadeDeArea = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_AREA");

            //CONTA
            var conta = new ContaContabilRepository().ConsultaConta(filtro.IdContaContabil);
            dto.IdContaContabil = conta.Id;
            dto.NomeDaContaContabil = conta.Nome;

            //MÉTODO DE RATEIO CORPORATIVO
            dto.MetodosDeRateio = new List<PlanilhaDeCustosFixosDTO.MetodoDeRateioDTO>();
            // The empty method is the placeholder entry; AplicaRateio leaves the percentages
            // untouched for it.
            dto.MetodosDeRateio.Add(new PlanilhaDeCustosFixosDTO.MetodoDeRateioDTO { Metodo = "", Descricao = "Selecione" });
            dto.MetodosDeRateio.Add(new PlanilhaDeCustosFixosDTO.MetodoDeRateioDTO { Metodo = "AREA", Descricao = "Pela área plantada" });
            dto.MetodosDeRateio.Add(new PlanilhaDeCustosFixosDTO.MetodoDeRateioDTO { Metodo = "RECEITA", Descricao = "Pela receita bruta" });
            dto.MetodoDeRateio = "";

            //CUSTO FIXO CORPORATIVO
            var custo = CustoFixoCorporativoDAO.Get(dto.IdVersao, dto.IdContaContabil);
            // A missing corporate cost counts as zero, so every row's share becomes zero.
            dto.CustoFixoCorporativo = custo == null ? 0 : custo.Valor;

            loadPlanilhaDeCustosFixos(filtro, dto);
            CalculaPlanilhaDeCustosFixos(dto);
            return dto;
        }

        public static void CalculaPlanilhaDeCustosFixos(PlanilhaDeCustosFixosDTO dto)
        {
            foreach (var item in dto.Itens.Where(c => !c.IsTotal))
            {
                // Each share is the corporate cost times the row's percentage over 100, rounded to
                // 6 decimals. For example, 1000 at 25% gives 250, and a CustoFixo of 50 brings
                // Total to 300.
                item.RateioCorporativo = Math.Round(dto.CustoFixoCorporativo * item.PercRateioCorporativo / 100, 6);
                item.Total = item.RateioCorporativo + item.CustoFixo;
            }
            var total = dto.Itens.FirstOrDefault(c => c.IsTotal);
            total.AreaPlantada = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.AreaPlantada);
            total.ReceitaBruta = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.ReceitaBruta);
            // The percentage column is summed like the others, so it shows 100 only when the rows
            // add up to 100.
            total.PercRateioCorporativo = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.PercRateioCorporativo);
            total.RateioCorporativo = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.RateioCorporativo);
            total.CustoFixo = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.CustoFixo);
            total.Total = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.Total);
        }

        /// <summary>
        /// Percentages come from the total row's AreaPlantada or ReceitaBruta, which
        /// CalculaPlanilhaDeCustosFixos sets, so those totals must be current before this runs. For
        /// example, areas 30 and 70 give 30% and 70%.
        /// </summary>
        public static void AplicaRateio(PlanilhaDeCustosFixosDTO dto)
        {
            var total = dto.Itens.FirstOrDefault(c => c.IsTotal);
            foreach (var item in dto.Itens.Where(c => !c.IsTotal))
            {
                if (dto.MetodoDeRateio == "AREA")
                {
                    item.PercRateioCorporativo = total.AreaPlantada > 0 ? Math.Round(item.AreaPlantada / total.AreaPlantada * 100, 6) : 0;
                }
                else if (dto.MetodoDeRateio == "RECEITA")
                {
                    item.PercRateioCorporativo = total.ReceitaBruta > 0 ? Math.Round(item.ReceitaBruta / total.ReceitaBruta * 100, 6) : 0;
                }
                else
                {
                    // Any other method keeps the percentage already on the row.
                    item.PercRateioCorporativo = item.PercRateioCorporativo;
                }
            }
            // Shares and totals are recomputed with the new percentages.
            CalculaPlanilhaDeCustosFixos(dto);
        }

    }
}
