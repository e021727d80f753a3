using System;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class RelatorioDeConsumoDeRacoesBuilder
    {
        /// <summary>
        /// The feed consumptions of the period (both dates inclusive) with their cost centre and
        /// stock item names, ordered by cost centre and date as carregaConsumos requires.
        /// </summary>
        private IQueryable<Consumo> recuperaConsumos(DateTime dataInicial, DateTime dataFinal)
        {
            return from consumo in Db.GetTable<ConsumoDeRacaoEntity>()
                   join centro in Db.GetTable<CentroDeCusto>() on consumo.IdCentroDeCusto equals centro.Id
                   join item in Db.GetTable<ItemDeEstoque>() on consumo.IdItemDeEstoque equals item.Id
                   where consumo.DataDeReferencia >= dataInicial && consumo.DataDeReferencia <= dataFinal
                   orderby centro.Nome, consumo.IdCentroDeCusto, consumo.DataDeReferencia
                   select new Consumo
                   {
                       IdCentroDeCusto = consumo.IdCentroDeCusto,
                       NomeDoCentroDeCusto = centro.Nome,
                       IdItemDeEstoque = consumo.IdItemDeEstoque,
                       NomeDoItemDeEstoque = item.Nome,
                       DataDeReferencia = consumo.DataDeReferencia,
                       Quantidade = consumo.Quantidade
                   };
        }
    }
}
