/*
 * Returns summary operation rows for one agricultural year and season, filtered and ordered like
 * the detailed report, with no further computation.
 */
using Domain.view;
using System.Linq;
using System.Collections.Generic;



namespace BusinessObjects.builder
{
    public class RelatorioSinteticoDeOperacoesAgricolasBuilder
    {
        public List<ViewOperacaoAgricola> MontaRelatorio(int idAnoAgricola, string safra)
        {
            var db = dataContext.WorkingUnit.GetDb();

            // The inner join with Fazendas keeps only rows whose IdFazenda matches an existing
            // farm.
            var operacoes = from operacao in db.GetTable<ViewOperacaoAgricola>()
                            join fazenda in db.Fazendas on operacao.IdFazenda equals fazenda.Id
                            where operacao.IdAnoAgricola == idAnoAgricola && operacao.Safra == safra
                            orderby operacao.NomeDaCultura, operacao.NomeDaFazenda, operacao.NomeDaOperacao
                            select operacao;

            // ToList runs the query here, so the caller gets a materialized list rather than a
            // deferred query.
            return operacoes.ToList();
        }
    }
}
