/*
 * Fills the monthly columns of the service-contract result statement in two steps. One database
 * query sums, per account and calendar month, the entry lines tied to the chosen contracts within
 * the month range. A walk down the group → synthetic → analytic hierarchy then adds each month's
 * sum into its column and into the total, flipping the sign for groups outside the credit-nature
 * set.
 */
using System;
using System.Linq;
using Domain.constants;
using Domain.dto;
using Domain.view;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.builder
{
    public partial class DemonstrativoDeResultadoDeContratosBuilder
    {
        /// <summary>
        /// Puts on each analytic account the entries (forecasts left out) linked to the chosen
        /// service contracts, month by month from the initial month (Valor01) on, twelve columns
        /// at most, and their sum in ValorTotal. Credits count positive and debits negative; the
        /// signs are then turned for groups whose nature is not credit, as the monthly statement
        /// does.
        /// </summary>
        private void carregaValores(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoDeContratosDTO filtro)
        {
            // Only the Year and Month of the parsed filter months are used.
            var mesInicial = new MyMonthAndYear(filtro.MesInicial);
            var mesFinal = new MyMonthAndYear(filtro.MesFinal);
            var dataInicial = new DateTime(mesInicial.Year, mesInicial.Month, 1);
            // dataFinal is the first day of the month after MesFinal, so the strict < in the query
            // keeps every day of the final month; a final month of December rolls into January of
            // the next year.
            var dataFinal = new DateTime(mesFinal.Year, mesFinal.Month, 1).AddMonths(1);
            var idsContratos = filtro.IdsContratos;

            // ToLookup materializes the sums once; indexing it with an account that has no sums
            // yields an empty sequence, so such accounts keep their values untouched.
            var valores = (from p in Db.GetTable<ViewPartidaContabil>()
                           where p.PartidaTipoDeVinculo == "Contrato de serviços"
                              && p.PartidaIdVinculo != null
                              && idsContratos.Contains(p.PartidaIdVinculo.Value)
                              && !p.LancamentoIsPrevisao
                              && p.LancamentoDataReferencia >= dataInicial
                              && p.LancamentoDataReferencia < dataFinal
                           group p by new { p.PartidaIdContaContabil, p.LancamentoDataReferencia.Year, p.LancamentoDataReferencia.Month } into grupo
                           select new
                           {
                               IdConta = grupo.Key.PartidaIdContaContabil,
                               grupo.Key.Year,
                               grupo.Key.Month,
                               Valor = grupo.Sum(p => p.PartidaNatureza == "CREDITO" ? p.PartidaValor : -p.PartidaValor)
                           }).ToLookup(v => v.IdConta);

            foreach (var grupo in hierarquia.Movimentos)
            {
                // Sums are credit-positive, so groups in GruposDeNaturezaCredora keep them and
                // every other group flips them: a debit of 100 summed as −100 shows as +100 in an
                // expense group.
                var sinal = GruposDoDRE.GruposDeNaturezaCredora.Contains(grupo.Nome) ? 1 : -1;
                foreach (var sintetica in grupo.Movimentos)
                {
                    foreach (var analitica in sintetica.Movimentos)
                    {
                        foreach (var v in valores[analitica.IdConta])
                        {
                            // Months elapsed since the initial month: initial month November,
                            // entry in February of the next year gives 1*12 + 2 − 11 = 3, which
                            // lands in Valor04.
                            var indice = (v.Year - dataInicial.Year) * 12 + v.Month - dataInicial.Month;
                            var valor = sinal * v.Valor;
                            switch (indice)
                            {
                                case 0: analitica.Valor01 += valor; break;
                                case 1: analitica.Valor02 += valor; break;
                                case 2: analitica.Valor03 += valor; break;
                                case 3: analitica.Valor04 += valor; break;
                                case 4: analitica.Valor05 += valor; break;
                                case 5: analitica.Valor06 += valor; break;
                                case 6: analitica.Valor07 += valor; break;
                                case 7: analitica.Valor08 += valor; break;
                                case 8: analitica.Valor09 += valor; break;
                                case 9: analitica.Valor10 += valor; break;
                                case 10: analitica.Valor11 += valor; break;
                                // default catches index 11 and anything beyond, so a range longer
                                // than twelve months adds all later months into Valor12; no index
                                // is negative because the query starts at dataInicial.
                                default: analitica.Valor12 += valor; break;
                            }
                            // ValorTotal takes every signed value, whichever column it went to.
                            analitica.ValorTotal += valor;
                        }
                    }
                }
            }
        }
    }
}
