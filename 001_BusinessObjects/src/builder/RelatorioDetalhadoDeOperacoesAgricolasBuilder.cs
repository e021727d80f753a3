/*
 * Lists detailed operations per field for one agricultural year and season, ordered by crop, farm
 * and operation name. It then fills three percentage and rate fields on each row before returning
 * the list.
 */
using Domain.view;
using System.Linq;
using System.Collections.Generic;


namespace BusinessObjects.builder
{
    public class RelatorioDetalhadoDeOperacoesAgricolasBuilder
    {
        public List<ViewOperacaoPorLavoura> MontaRelatorio(int idAnoAgricola, string safra)
        {
            var db = dataContext.WorkingUnit.GetDb();

            var operacoes = from operacao in db.GetTable<ViewOperacaoPorLavoura>()
                            join fazenda in db.Fazendas on operacao.IdFazenda equals fazenda.Id
                            where operacao.IdAnoAgricola == idAnoAgricola && operacao.Safra == safra
                            orderby operacao.NomeDaCultura, operacao.NomeDaFazenda, operacao.NomeDaOperacao
                            select operacao;

            // The query is materialized first, so the loop changes the same objects that are
            // returned.
            var resultado = operacoes.ToList();

            foreach (var operacao in resultado)
            {
                // For example, AreaRealizada 30 over AreaDePlantio 120 gives 25.00; a zero area
                // yields 0 instead of dividing.
                operacao.PercentagemDaAreaDePlantio = (operacao.AreaDePlantio > 0) ? System.Math.Round(operacao.AreaRealizada / operacao.AreaDePlantio * 100, 2) : 0;
                operacao.PercentagemDaAreaOrdenada = (operacao.AreaOrdenada > 0) ? System.Math.Round(operacao.AreaRealizada / operacao.AreaOrdenada * 100, 2) : 0;
                // Hours per hectare uses the performed area, not the planted or ordered area.
                operacao.HorasTrabalhadasPorHectare = (operacao.AreaRealizada > 0) ? System.Math.Round(operacao.HorasTrabalhadas / operacao.AreaRealizada, 2) : 0;
            }

            return resultado;
        }
    }
}
