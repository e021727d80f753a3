/*
 * Builds a summary of romaneios across companies. Rows of the summary view are matched to
 * companies, grouped per agricultural year, safra and culture, and their counts and final net
 * weights are added into one row per group.
 */
using BusinessObjects.dataContext;
using DateTime = System.DateTime;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.view;
using System.Linq.Expressions;


namespace BusinessObjects.dao
{
    public class ViewSumarioDeRomaneiosDAO
    {
        /// <summary>
        /// Returns one row per distinct combination of year, safra, culture and their names. An
        /// empty view, or one with no matching company, gives an empty list.
        /// </summary>
        public List<ViewSumarioDeRomaneios> Lista()
        {
            AppDataContext data = WorkingUnit.GetDb();
            // The inner join keeps only view rows whose IdEmpresa matches a company Id, so the
            // sums leave out any other rows.
            var query = data.GetTable<ViewSumarioDeRomaneios>()
                .Join(data.Empresas, sumario => sumario.IdEmpresa, empresa => empresa.Id, (sumario,empresa) => new { sumario, empresa})
                    .GroupBy(h => new {
                        h.sumario.IdAnoAgricola,
                        h.sumario.Safra,
                        h.sumario.IdCultura,
                        h.sumario.NomeDoAnoAgricola,
                        h.sumario.NomeDaCultura
                }, h => h.sumario)
                .Select(grupo => new ViewSumarioDeRomaneios()
                {
                    IdEmpresa = 0,
                    IdAnoAgricola = grupo.Key.IdAnoAgricola,
                    Safra = grupo.Key.Safra,
                    IdCultura = grupo.Key.IdCultura,
                    NomeDoAnoAgricola = grupo.Key.NomeDoAnoAgricola,
                    NomeDaCultura = grupo.Key.NomeDaCultura,
                    NumeroDeRomaneios = grupo.Sum(sumario => sumario.NumeroDeRomaneios),
                    PesoLiquidoFinalOrigem = grupo.Sum(sumario => sumario.PesoLiquidoFinalOrigem),
                    PesoLiquidoFinalDestino = grupo.Sum(sumario => sumario.PesoLiquidoFinalDestino)
                });

            // The query runs only here. Each result has IdEmpresa set to 0 because it merges all
            // companies in its group.
            return query.ToList();
        }
    }
}
