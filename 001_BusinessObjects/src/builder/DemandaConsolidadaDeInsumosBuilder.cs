/*
 * Builds a consolidated input-demand report for one agricultural year, harvest and chosen
 * companies and crops. It takes the year's budget version with the highest Id, keeps only demand
 * rows of that version, then groups them by stock item and sums area, quantity and total cost.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder
{
    public class DemandaConsolidadaDeInsumosBuilder : BuilderBase
    {
        public List<DemandaConsolidadaDeInsumoDTO> MontaRelatorio(int idAnoAgricola, string safra, IEnumerable<int> idsEmpresas, IEnumerable<int> idsCulturas)
        {
            // Sorting by Id descending makes First() below pick the highest-Id version.
            var versoes = (from v in Db.GetTable<VersaoDeOrcamentoAgricola>()
                           where v.IdAnoAgricola == idAnoAgricola
                           orderby v.Id descending
                           select v).ToList();

            // A year with no budget version yields an empty report instead of an exception from
            // First().
            if (!versoes.Any()) return new List<DemandaConsolidadaDeInsumoDTO>();

            var idVersao = versoes.First().Id;

            // The join keeps only demands whose company exists in Empresas.
            var demandas = (from demanda in Db.GetTable<DemandaDeInsumo>()
                            join empresa in Db.Empresas on demanda.IdEmpresa equals empresa.Id
                            where demanda.IdVersaoDeOrcamento == idVersao &&
                                    demanda.IdAnoAgricola == idAnoAgricola &&
                                    demanda.Safra == safra &&
                                    idsCulturas.Contains(demanda.IdCultura) &&
                                    idsEmpresas.Contains(demanda.IdEmpresa)
                            select new { demanda, empresa });

            // For example, two rows for item 7 with quantities 10 and 5 become one DTO with
            // Quantidade 15.
            var relatorio = (from demanda in demandas
                            group demanda.demanda by demanda.demanda.IdItemDeEstoque into grupo
                            select new DemandaConsolidadaDeInsumoDTO
                            {
                                IdItemDeEstoque = grupo.Key,
                                Area = grupo.Sum(p => p.Area),
                                Quantidade = grupo.Sum(p => p.Quantidade),
                                CustoTotal = grupo.Sum(p => p.CustoTotal)

                            });

        return relatorio.ToList();

        }
    }
}
