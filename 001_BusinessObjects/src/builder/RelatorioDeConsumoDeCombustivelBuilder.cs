using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Fuel consumption per machine or vehicle over a period.
    /// </summary>
    public class RelatorioDeConsumoDeCombustivelBuilder : BuilderBase
    {
        /// <summary>
        /// One row per fixed-asset item fuelled in the period (both days inclusive): the fuel
        /// quantity and the first and last hour meter/odometer readings of the period, with the
        /// item's category, fleet code, name, farm and unit of work. Ordered by category and fleet
        /// code.
        /// </summary>
        public IEnumerable<ConsumoDeCombustivelDTO> MontaRelatorio(DateTime dataInicial, DateTime dataFinal)
        {
            var inicio = dataInicial.Date;
            var fim = dataFinal.Date.AddDays(1);
            var query = from abastecimento in Db.GetTable<AbastecimentoDeCombustivel>()
                        join item in Db.GetTable<ItemDeImobilizado>() on abastecimento.IdItemDeImobilizado equals (int?)item.Id
                        join categoria in Db.GetTable<CategoriaDeImobilizado>() on item.IdCategoria equals categoria.Id
                        join f in Db.GetTable<Fazenda>() on item.IdFazenda equals (int?)f.Id into fazendas
                        from fazenda in fazendas.DefaultIfEmpty()
                        where abastecimento.DataReferencia >= inicio && abastecimento.DataReferencia < fim
                        group abastecimento by new
                        {
                            item.Id,
                            NomeDaCategoria = categoria.Nome,
                            item.CodigoDeFrota,
                            item.Descricao,
                            NomeDaFazenda = fazenda == null ? null : fazenda.Nome,
                            item.UnidadeDeTrabalho
                        } into grupo
                        orderby grupo.Key.NomeDaCategoria, grupo.Key.CodigoDeFrota
                        select new ConsumoDeCombustivelDTO
                        {
                            IdItemDeImobilizado = grupo.Key.Id,
                            NomeDaCategoriaDeImobilizado = grupo.Key.NomeDaCategoria,
                            CodigoDeFrota = grupo.Key.CodigoDeFrota,
                            NomeDoItemDeImobilizado = grupo.Key.Descricao,
                            NomeDaFazenda = grupo.Key.NomeDaFazenda,
                            Consumo = grupo.Sum(a => a.Quantidade),
                            HorimetroOdometroInicial = grupo.Min(a => a.HorimetroOdometro),
                            HorimetroOdometroFinal = grupo.Max(a => a.HorimetroOdometro),
                            UnidadeDeTrabalho = grupo.Key.UnidadeDeTrabalho
                        };
            return query.ToList();
        }
    }
}
