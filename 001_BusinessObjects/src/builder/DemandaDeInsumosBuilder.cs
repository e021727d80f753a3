/*
 * Builds an input-demand report for one agricultural year and season, limited to the given
 * companies and crops and to that year's newest budget version, with area, quantity and total cost
 * summed per company, farm, crop and stock item.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder
{
    public class DemandaDeInsumosBuilder : BuilderBase
    {
        public List<DemandaDeInsumoDTO> MontaRelatorio(int idAnoAgricola, string safra, IEnumerable<int> idsEmpresas, IEnumerable<int> idsCulturas)
        {
            // Sorting by descending Id makes the first element the version taken as newest.
            var versoes = Db.GetTable<VersaoDeOrcamentoAgricola>().Where(v => v.IdAnoAgricola == idAnoAgricola).OrderByDescending(v => v.Id).ToList();
            // A year without versions yields an empty list before any demand query runs.
            if (!versoes.Any())
            {
                return new List<DemandaDeInsumoDTO>();
            }

            var idVersao = versoes.First().Id;

            // The company join only drops demands with no matching company. Two rows sharing
            // company, farm, crop and item with areas 10 and 5 become one DTO with Area 15.
            var query = (from demanda in Db.GetTable<DemandaDeInsumo>()
                         join empresa in Db.Empresas on demanda.IdEmpresa equals empresa.Id
                         where demanda.IdVersaoDeOrcamento == idVersao && demanda.IdAnoAgricola == idAnoAgricola
                            && demanda.Safra == safra
                            && idsCulturas.Contains(demanda.IdCultura)
                            && idsEmpresas.Contains(demanda.IdEmpresa)
                         select new { demanda, empresa })
                .GroupBy(h => new { h.demanda.IdEmpresa, h.demanda.IdFazenda, h.demanda.IdCultura, h.demanda.IdItemDeEstoque }, h => h.demanda)
                .Select(g => new DemandaDeInsumoDTO
                    {
                        IdEmpresa = g.Key.IdEmpresa,
                        IdFazenda = g.Key.IdFazenda,
                        IdCultura = g.Key.IdCultura,
                        IdItemDeEstoque = g.Key.IdItemDeEstoque,
                        Area = g.Sum(p => p.Area),
                        Quantidade = g.Sum(p=>p.Quantidade),
                        CustoTotal = g.Sum(p=>p.CustoTotal),
                    });
            return query.ToList();
        }
    }
}
