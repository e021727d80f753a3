/*
 * Builds the depreciation report for one depreciation frequency and reference date. It first loads
 * the report items. It then computes, per item, the accumulated depreciation and the latest
 * movement date from the asset movements. Those totals are read once into a dictionary keyed by
 * item id and merged into the already-loaded item list, so the items must be materialized before
 * the merge.
 */
using System;
using System.Linq;
using BusinessObjects.dao;
using Domain.bo;
using Domain.dto;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class DepreciacoesBuilder : BuilderBase
    {

        /// <summary>
        /// Obtem itens para o relatório
        /// </summary>
        public DepreciacoesDTO ListaDepreciacoes(string frequenciaDeDepreciacao, DateTime dataDeReferencia)
        {
            var queryItens = recuperaItens(frequenciaDeDepreciacao, dataDeReferencia);
            var queryDepreciacoesAcumuladas = recuperaDepreciacoesAcumuladas(frequenciaDeDepreciacao, dataDeReferencia);

            var relatorio = new DepreciacoesDTO();

            // The list is materialized here because carregaDepreciacoesAcumuladas writes its
            // values into these same item objects.
            relatorio.Itens = queryItens.ToList();

            carregaDepreciacoesAcumuladas(relatorio, queryDepreciacoesAcumuladas);

            return relatorio;
        }

        private class DepreciacaoAcumulada
        {
            public int IdItem { get; set; }
            public decimal Valor { get; set; }
            public DateTime MaiorDataDeReferencia { get; set; }
        }

        private IQueryable<DepreciacaoAcumulada> recuperaDepreciacoesAcumuladas(string frequenciaDeDepreciacao, DateTime dataDeReferencia)
        {
            // The join on an anonymous pair keeps only movements of items with the requested
            // frequency. Movements dated on or before dataDeReferencia are then summed per item:
            // values 100 and 50 give Valor 150, and MaiorDataDeReferencia takes the later of the
            // two dates.
            return
                from movimento
                in Db.GetTable<MovimentoDeImobilizadoEntity>()
                join item
                in Db.GetTable<ItemDeImobilizado>()
                on new { FrequenciaDeDepreciacao = frequenciaDeDepreciacao, IdItem = movimento.IdItem } equals new { FrequenciaDeDepreciacao = item.FrequenciaDeDepreciacao, IdItem = item.Id }
                where movimento.DataDeReferencia <= dataDeReferencia
                group movimento by movimento.IdItem into grupo
                select new DepreciacaoAcumulada()
                {
                    IdItem = grupo.Key,
                    Valor = grupo.Sum(m => m.Valor),
                    MaiorDataDeReferencia = grupo.Max(m => m.DataDeReferencia),
                };
        }

        private void carregaDepreciacoesAcumuladas(DepreciacoesDTO relatorio, IQueryable<DepreciacaoAcumulada> queryDepreciacoesAcumuladas)
        {
            var dicionario = queryDepreciacoesAcumuladas.ToDictionary(d => d.IdItem);
            foreach (var item in relatorio.Itens)
            {
                // Items with no qualifying movement are skipped and keep their existing values.
                if (dicionario.ContainsKey(item.IdItem))
                {
                    var depreciacaoAcumulada = dicionario[item.IdItem];
                    item.ValorDaDepreciacaoAcumulada = depreciacaoAcumulada.Valor;
                    item.DataDeReferenciaDaUltimaDepreciacao = depreciacaoAcumulada.MaiorDataDeReferencia;
                }
            }
        }
    }
}
