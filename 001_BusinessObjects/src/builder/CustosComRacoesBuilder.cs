/*
 * Builds per-farm feed cost rows for a period and allocates corn and factory overhead onto them.
 * ListaCustos loads direct costs, groups them by IdGranja, and for each farm estimates each
 * product's theoretical wet and dry corn use from its formula. It then splits the farm's actual
 * corn consumption and cost in proportion to those estimates. Finally it spreads the factory's
 * indirect costs over all rows by consumption. The helpers change the shared DTOs in place, so
 * they must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.dto;
using Domain.entity;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public partial class CustosComRacoesBuilder : BuilderBase
    {
        public List<CustoComRacaoDTO> ListaCustos(int idUsuario, DateTime dataInicial, DateTime dataFinal)
        {
            // Both codes are resolved first and throw when the system parameter yields zero, so
            // nothing is computed without them.
            int idMilhoUmido = recuperaCodigoDeEstoqueDoMilhoUmido();
            int idMilhoSeco = recuperaCodigoDeEstoqueDoMilhoSeco();

            // Two lookups keyed by IdProduto: formulas valid at dataFinal, and those returned by
            // Lista(true, true); calculaConsumoTeoricoDeMilho tries the first and falls back to
            // the second.
            ILookup<int, FormulaDeRacao> lookupFormulas = new FormulaDeRacaoDAO().ListaFormulasVigentes(dataFinal).ToLookup(formula => formula.IdProduto);
            ILookup<int, FormulaDeRacao> lookupFormulasVigentes = new FormulaDeRacaoDAO().Lista(true, true).ToLookup(formula => formula.IdProduto);

            IQueryable<CustoComRacaoDTO> custosDiretosDeTodasGranjas = recuperaCustosDiretosDosProdutos(idUsuario, dataInicial, dataFinal);
            ILookup<int, CustoComRacaoDTO> lookupCustosDiretos = custosDiretosDeTodasGranjas.ToLookup(c => c.IdGranja);

            List<CustoComRacaoDTO> custos = new List<CustoComRacaoDTO>();

            foreach (var custosDiretosDaGranja in lookupCustosDiretos)
            {
                // Each farm's rows are materialized into a list because the corn helpers update
                // them and may remove the corn rows themselves.
                List<CustoComRacaoDTO> custosDaGranja = custosDiretosDaGranja.ToList();

                // Missing corn rows become detached empty DTOs with zero consumption, so
                // allocation gives zero and the later Remove has no effect.
                CustoComRacaoDTO custoMilhoUmido = extraiCusto(custosDaGranja, idMilhoUmido);
                CustoComRacaoDTO custoMilhoSeco = extraiCusto(custosDaGranja, idMilhoSeco);

                calculaConsumoTeoricoDeMilho(custosDaGranja,lookupFormulasVigentes, lookupFormulas);
                calculaConsumoDeMilho(custosDaGranja, custoMilhoUmido, custoMilhoSeco);

                custos.AddRange(custosDaGranja);
            }

            // Overhead is distributed after the corn rows were reduced or removed, so it follows
            // the adjusted ConsumoDeProduto values.
            IQueryable<decimal> custosIndiretosDaFabrica = recuperaCustosIndiretosDaFabrica(dataInicial, dataFinal);
            decimal totalCustosIndiretos = custosIndiretosDaFabrica.Sum(c => c);

            distribuiCustosIndiretos(totalCustosIndiretos, custos);

            return custos; 
        }

        private int recuperaCodigoDeEstoqueDoMilhoUmido()
        {
            int codigo = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_ITEM_DE_ESTOQUE_MILHO_UMIDO");

            if (codigo == 0)
            {
                throw new Exception("Parâmetro 'Código de estoque da silagem de milho grão úmido para uso em rações' não definido!");
            }

            return codigo;
        }

        private int recuperaCodigoDeEstoqueDoMilhoSeco()
        {
            int codigo = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_ITEM_DE_ESTOQUE_MILHO_SECO");

            if (codigo == 0)
            {
                throw new Exception("Parâmetro de sistema 'Código de estoque do milho sêco para uso em rações' não definido!");
            }

            return codigo; 
        }

        private CustoComRacaoDTO extraiCusto(List<CustoComRacaoDTO> custosDaGranja, int idItemDeEstoque)
        {
            CustoComRacaoDTO c = custosDaGranja.Where(c1 => c1.IdItemDeEstoque == idItemDeEstoque).FirstOrDefault();
            return c ?? new CustoComRacaoDTO();
        }

        private void calculaConsumoTeoricoDeMilho(List<CustoComRacaoDTO> custosDaGranja, ILookup<int,FormulaDeRacao> formulas, 
            ILookup<int, FormulaDeRacao> formulasVigentes)
        {
            foreach (CustoComRacaoDTO custoDaGranja in custosDaGranja)
            {
                // Takes the highest Id among the formulas for this item, looking first in the
                // third argument's lookup; items with no formula in either keep zero theoretical
                // corn.
                FormulaDeRacao formula = formulasVigentes[custoDaGranja.IdItemDeEstoque].OrderByDescending(f => f.Id).FirstOrDefault();

                if (formula == null)
                {
                    formula = formulas[custoDaGranja.IdItemDeEstoque].OrderByDescending(f => f.Id).FirstOrDefault();
                    
                    if (formula == null)
                        continue; 
                }

                // Share of the formula that is not corn, as a fraction; e.g. 30% wet and 20% dry
                // gives 0.5. Non-positive shares skip both estimates, which avoids dividing by
                // zero.
                decimal percentagemUsadoNaFormula = (100m - formula.PercentagemMilhoUmido - formula.PercentagemMilhoSeco) / 100m;

                if (formula.PercentagemMilhoUmido > 0 && percentagemUsadoNaFormula > 0)
                {
                    decimal usoMilhoUmido = formula.PercentagemMilhoUmido / 100;
                    // Scales product consumption by corn per non-corn part: 1000 kg with 30% wet
                    // gives 1000 × 0.3 / 0.5 = 600 kg.
                    custoDaGranja.ConsumoTeoricoDeMilhoUmido = decimal.Round(custoDaGranja.ConsumoDeProduto * usoMilhoUmido / percentagemUsadoNaFormula, 2);
                }

                if (formula.PercentagemMilhoSeco > 0 && percentagemUsadoNaFormula > 0)
                {
                    decimal usoMilhoSeco = formula.PercentagemMilhoSeco / 100m;
                    custoDaGranja.ConsumoTeoricoDeMilhoSeco = decimal.Round(custoDaGranja.ConsumoDeProduto * usoMilhoSeco / percentagemUsadoNaFormula, 2);
                }
            }
        }

        private void calculaConsumoDeMilho(List<CustoComRacaoDTO> custosDaGranja, CustoComRacaoDTO custoMilhoUmido, 
            CustoComRacaoDTO custoMilhoSeco)
        {
            // Theoretical totals over the farm form the denominators of the proportional split
            // below.
            decimal totalConsumoTeoricoDeMilhoUmido = custosDaGranja.Select(c => c.ConsumoTeoricoDeMilhoUmido).Sum();
            decimal totalConsumoTeoricoDeMilhoSeco = custosDaGranja.Select(c => c.ConsumoTeoricoDeMilhoSeco).Sum();

            decimal totalConsumoDeMilhoUmido = custoMilhoUmido.ConsumoDeProduto;
            decimal totalConsumoDeMilhoSeco = custoMilhoSeco.ConsumoDeProduto;

            // Price per kg is read before the loop, because the loop reduces the corn rows'
            // consumption and cost.
            decimal custoKgMilhoUmido = custoMilhoUmido.CustoPorKg;
            decimal custoKgMilhoSeco = custoMilhoSeco.CustoPorKg;

            foreach (CustoComRacaoDTO custoPorGranja in custosDaGranja)
            {
                // Each row receives actual corn in proportion to its estimate: if the estimates
                // total 1000 and the farm used 800 kg, a row estimated at 600 gets 480 kg.
                custoPorGranja.ConsumoDeMilhoUmido = totalConsumoTeoricoDeMilhoUmido == 0 ? 0 :
                    decimal.Round(custoPorGranja.ConsumoTeoricoDeMilhoUmido / totalConsumoTeoricoDeMilhoUmido * totalConsumoDeMilhoUmido, 2);

                custoPorGranja.ConsumoDeMilhoSeco = totalConsumoTeoricoDeMilhoSeco == 0 ? 0 :
                    decimal.Round(custoPorGranja.ConsumoTeoricoDeMilhoSeco / totalConsumoTeoricoDeMilhoSeco * totalConsumoDeMilhoSeco, 2);

                // Allocated amounts are deducted from the corn rows so that what remains is corn
                // not assigned to any product.
                custoMilhoUmido.ConsumoDeProduto -= custoPorGranja.ConsumoDeMilhoUmido;
                custoMilhoSeco.ConsumoDeProduto -= custoPorGranja.ConsumoDeMilhoSeco;

                custoPorGranja.CustoDoMilhoUmido = decimal.Round(custoPorGranja.ConsumoDeMilhoUmido * custoKgMilhoUmido, 2);
                custoPorGranja.CustoDoMilhoSeco = decimal.Round(custoPorGranja.ConsumoDeMilhoSeco * custoKgMilhoSeco, 2);

                custoMilhoUmido.CustoDoProduto -= custoPorGranja.CustoDoMilhoUmido;
                custoMilhoSeco.CustoDoProduto -= custoPorGranja.CustoDoMilhoSeco;
            }

            // When 10 kg or less remains unassigned, the corn row is dropped from the farm's
            // result instead of being reported as a leftover.
            if (custoMilhoUmido.ConsumoDeProduto <= 10)
            {
                custosDaGranja.Remove(custoMilhoUmido);
            }

            if (custoMilhoSeco.ConsumoDeProduto <= 10)
            {
                custosDaGranja.Remove(custoMilhoSeco);
            }
        }

        private void distribuiCustosIndiretos(decimal custosIndiretos, List<CustoComRacaoDTO> custos)
        {
            if (!custos.Any())
                return;

            decimal totalDoConsumo = custos.Select(c => c.ConsumoDeProduto).Sum();

            // An empty list or zero total consumption leaves CustosIndiretos untouched.
            if (totalDoConsumo == 0) return; 

            decimal fator = custosIndiretos / totalDoConsumo; 

            foreach (CustoComRacaoDTO custo in custos)
            {
                // Rounded share by consumption; e.g. 100 spread over three rows of equal
                // consumption gives 33.33 each.
                custo.CustosIndiretos = decimal.Round(custo.ConsumoDeProduto * fator, 2); 
            }

            decimal totalCustosIndiretos1 = custos.Sum(c => c.CustosIndiretos);
            // The rounding remainder (0.01 in that example) goes to the last row, so the shares
            // add up exactly to custosIndiretos.
            decimal sobra = custosIndiretos - totalCustosIndiretos1;

            CustoComRacaoDTO ultimo = custos.Last();
            ultimo.CustosIndiretos += sobra;
        }
    }
}
