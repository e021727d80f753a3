/*
 * Builds a feed consumption report for a date range. MontaRelatorio loads the consumption records
 * and collects their distinct cost center ids. It then queries, per stock item, the earliest
 * consumption date in the range across those centers. Those items become the report's columns,
 * numbered by first-use order. The records are then poured into groups per cost center and rows
 * per reference date, and the accumulated quantities are computed last, once every cell is filled.
 */
using Domain.dto;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Domain.entity;
using System.Data.Linq.SqlClient;
using System.Linq.Expressions;
using Domain.vo;

namespace BusinessObjects.builder
{
    public partial class RelatorioDeConsumoDeRacoesBuilder : BuilderBase
    {
        /// <summary>
        /// Empty input yields no columns, no groups and no centers. The query order matters:
        /// columns must exist before carregaConsumos maps item ids to positions.
        /// </summary>
        public RelatorioDeConsumoDeRacoesDTO MontaRelatorio(DateTime dataInicial, DateTime dataFinal)
        {
            var relatorio = inicializaRelatorio();
            var consumos = recuperaConsumos(dataInicial, dataFinal).ToList();
            var idsCentrosDeCustos = extraiIdsCentrosDeCustos(consumos);
            var primeirosConsumos = recuperaPrimeirosConsumos(idsCentrosDeCustos, dataInicial, dataFinal).ToList();
            relatorio.Colunas = carregaColunas(primeirosConsumos).ToDictionary(c => c.Posicao);
            carregaConsumos(relatorio, consumos);
            relatorio.CalculaQuantidadeAcumulada();
            return relatorio;
        }

        private RelatorioDeConsumoDeRacoesDTO inicializaRelatorio()
        {
            var relatorio = new RelatorioDeConsumoDeRacoesDTO();
            relatorio.Grupos = new List<RelatorioDeConsumoDeRacoesDTO.Grupo>();
            relatorio.CentrosDeCustos = new Dictionary<int, GenericoVO>();
            return relatorio;
        }

        private List<int> extraiIdsCentrosDeCustos(List<Consumo> consumos)
        {
            return consumos.Select(c => c.IdCentroDeCusto).Distinct().ToList();
        }

        private class Consumo
        {
            public int IdCentroDeCusto { get; set; }
            public string NomeDoCentroDeCusto { get; set; }
            public int IdItemDeEstoque { get; set; }
            public string NomeDoItemDeEstoque { get; set; }
            public DateTime DataDeReferencia { get; set; }
            public int Quantidade { get; set; }
        }

        /// <summary>
        /// Both date bounds are inclusive. The center filter becomes a SQL IN list, and the
        /// grouping and the Min run in the database once the caller calls ToList.
        /// </summary>
        private IQueryable<PrimeiroConsumo> recuperaPrimeirosConsumos(List<int> idsCentrosDeCustos, DateTime dataInicial, DateTime dataFinal)
        {
            var consumos = Db.GetTable<ConsumoDeRacaoEntity>();
            var itensDeEstoque = Db.GetTable<ItemDeEstoque>();
            var consumosEItensDeEstoque = consumos.Join(itensDeEstoque, consumo => consumo.IdItemDeEstoque, itemDeEstoque => itemDeEstoque.Id, (consumo, itemDeEstoque) => new { consumo, itemDeEstoque });
            var consumosDentroDoPeriodo = consumosEItensDeEstoque.Where(h => idsCentrosDeCustos.Contains(h.consumo.IdCentroDeCusto) && h.consumo.DataDeReferencia >= dataInicial && h.consumo.DataDeReferencia <= dataFinal);
            var agrupados = consumosDentroDoPeriodo.GroupBy(h => new { IdItemDeEstoque = h.consumo.IdItemDeEstoque, Nome = h.itemDeEstoque.Nome }, h => h.consumo);
            return agrupados.Select(grupo => new PrimeiroConsumo
            {
                IdItemDeEstoque = grupo.Key.IdItemDeEstoque,
                NomeDoItemDeEstoque = grupo.Key.Nome,
                DataDeReferencia = grupo.Min(c => c.DataDeReferencia)
            });
        }

        private class PrimeiroConsumo
        {
            public DateTime DataDeReferencia { get; set; }
            public int IdItemDeEstoque { get; set; }
            public string NomeDoItemDeEstoque { get; set; }
        }

        /// <summary>
        /// Posicao is assigned inside a deferred Select, so numbering happens when ToList
        /// enumerates in date order. For example, if item A first appears on day 3 and item B on
        /// day 1, then B gets 0 and A gets 1.
        /// </summary>
        private List<RelatorioDeConsumoDeRacoesDTO.Coluna> carregaColunas(List<PrimeiroConsumo> primeirosConsumos)
        {
            var posicao = 0;
            var colunas = primeirosConsumos.OrderBy(primeiroConsumo => primeiroConsumo.DataDeReferencia).Select(primeiroConsumo => new RelatorioDeConsumoDeRacoesDTO.Coluna
            {
                IdItemDeEstoque = primeiroConsumo.IdItemDeEstoque,
                NomeDoItemDeEstoque = primeiroConsumo.NomeDoItemDeEstoque,
                Posicao = posicao++
            });
            return colunas.ToList();
        }

        private void carregaConsumos(RelatorioDeConsumoDeRacoesDTO relatorio, List<Consumo> consumos)
        {
            // Keyed by item id. ToDictionary throws if two columns share an id.
            var porItemDeEstoque = relatorio.Colunas.Values.ToDictionary(c => c.IdItemDeEstoque);
            // Each row's array has one slot per distinct item among the records, and is indexed by
            // column position.
            var quantidadeDeItensDeEstoque = consumos.Select(c => c.IdItemDeEstoque).Distinct().Count();
            RelatorioDeConsumoDeRacoesDTO.Grupo grupo = null;
            RelatorioDeConsumoDeRacoesDTO.Item item = null;
            foreach (var consumo in consumos)
            {
                if (!relatorio.CentrosDeCustos.ContainsKey(consumo.IdCentroDeCusto))
                {
                    relatorio.CentrosDeCustos.Add(consumo.IdCentroDeCusto, new GenericoVO(consumo.IdCentroDeCusto, consumo.NomeDoCentroDeCusto));
                } 
                // A new group starts only when the center id differs from the previous record's. A
                // center whose records are not contiguous therefore gets several groups, while
                // CentrosDeCustos still holds it once.
                if (grupo == null || consumo.IdCentroDeCusto != grupo.IdCentroDeCusto)
                {
                    grupo = new RelatorioDeConsumoDeRacoesDTO.Grupo();
                    grupo.IdCentroDeCusto = consumo.IdCentroDeCusto;
                    grupo.Itens = new List<RelatorioDeConsumoDeRacoesDTO.Item>();
                    relatorio.Grupos.Add(grupo);
                    // Resetting the row forces a new row for the first record of each group, even
                    // when the date is the same as in the previous group.
                    item = null;
                }
                // Rows split on date changes, so records with equal dates only merge when they are
                // consecutive within a group.
                if (item == null || item.DataDeReferencia != consumo.DataDeReferencia)
                {
                    item = new RelatorioDeConsumoDeRacoesDTO.Item();
                    item.DataDeReferencia = consumo.DataDeReferencia;
                    item.Quantidade = new int[quantidadeDeItensDeEstoque];
                    grupo.Itens.Add(item);
                }
                if (!porItemDeEstoque.ContainsKey(consumo.IdItemDeEstoque))
                {
                    throw new Exception("Item de estoque não encontrado!");
                }
                var coluna = porItemDeEstoque[consumo.IdItemDeEstoque];
                // Quantities add up, so two records for the same item and row sum into one cell.
                item.Quantidade[coluna.Posicao] += consumo.Quantidade;
            }
        }
    }
}
