/*
 * Supplies the annual income statement builder with one query over the accounting entry view that
 * maps each non-forecast entry line to a Partida. Each Partida carries the account, company,
 * agricultural year, business unit, income-statement group, nature and value.
 */
using System.Linq;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class DemonstrativoDeResultadoAnualBuilder
    {
        /// <summary>
        /// Every posted (non-forecast) entry line, with the account's income-statement group.
        /// </summary>
        private IQueryable<Partida> QueryPartidas
        {
            get
            {
                // The query is only composed here, so any filtering or grouping that callers add
                // runs together with it when it is enumerated.
                return from p in Db.GetTable<ViewPartidaContabil>()
                       where !p.LancamentoIsPrevisao
                       select new Partida
                       {
                           // No sign is applied here: Valor stays as stored, and Natureza carries
                           // whether the line is a debit or a credit.
                           IdConta = p.PartidaIdContaContabil,
                           IdEmpresa = p.LancamentoIdEmpresa,
                           IdAnoAgricola = p.LancamentoIdAnoAgricola,
                           IdUnidadeDeNegocio = p.PartidaIdUnidadeDeNegocio,
                           GrupoDoDRE = p.ContaGrupoDoDRE,
                           Natureza = p.PartidaNatureza,
                           Valor = p.PartidaValor
                       };
            }
        }
    }
}
