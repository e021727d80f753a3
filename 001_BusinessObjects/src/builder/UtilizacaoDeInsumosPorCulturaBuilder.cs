using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.selectable;
using Domain.view;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Inputs used per business unit, crop and farm in a crop year and season.
    /// </summary>
    public class UtilizacaoDeInsumosPorCulturaBuilder : BuilderBase
    {
        public UtilizacaoDeInsumosPorCulturaBuilder() { }

        /// <summary>
        /// The quantity and value of each input used by the fields of the crop year and season,
        /// summed per farm business unit, stock item, crop and farm, with the average price
        /// (value / quantity). Ordered by crop, farm and item.
        /// </summary>
        public List<InsumoUtilizadoPorCulturaDTO> MontaRelatorio(int idAnoAgricola, string safra)
        {
            var linhas = (from insumo in Db.GetTable<ViewInsumoUtilizadoPorLavoura>()
                          join fazenda in Db.GetTable<Fazenda>() on insumo.IdFazenda equals fazenda.Id
                          where insumo.IdAnoAgricola == idAnoAgricola && insumo.Safra == safra
                          group insumo by new { fazenda.IdUnidadeDeNegocio, insumo.IdItemDeEstoque, insumo.NomeDoItemDeEstoque, insumo.NomeDaCultura, insumo.NomeDaFazenda } into grupo
                          select new
                          {
                              grupo.Key.IdUnidadeDeNegocio,
                              grupo.Key.IdItemDeEstoque,
                              grupo.Key.NomeDoItemDeEstoque,
                              grupo.Key.NomeDaCultura,
                              grupo.Key.NomeDaFazenda,
                              Quantidade = grupo.Sum(i => i.QuantidadeUtilizada),
                              Valor = grupo.Sum(i => i.ValorUtilizado)
                          }).ToList();

            return linhas.Where(l => l.Quantidade != 0 || l.Valor != 0)
                         .OrderBy(l => l.NomeDaCultura).ThenBy(l => l.NomeDaFazenda).ThenBy(l => l.NomeDoItemDeEstoque)
                         .Select(l => new InsumoUtilizadoPorCulturaDTO
                         {
                             IdUnidadeDeNegocio = l.IdUnidadeDeNegocio,
                             IdItemDeEstoque = l.IdItemDeEstoque,
                             NomeDaCultura = l.NomeDaCultura,
                             NomeDaFazenda = l.NomeDaFazenda,
                             QuantidadeTotal = l.Quantidade,
                             ValorTotal = l.Valor,
                             PrecoMedio = l.Quantidade == 0 ? 0 : Math.Round(l.Valor / l.Quantidade, 4)
                         })
                         .ToList();
        }
    }
}
