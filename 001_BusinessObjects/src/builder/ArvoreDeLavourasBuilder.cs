/*
 * Reads every distinct year, season and crop combination that has fields, then nests them in
 * memory as years holding seasons holding crops.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Builds the year, season and crop tree of the plantings, like ArvoreDeCargasBuilder.
    /// </summary>
    public class ArvoreDeLavourasBuilder : BuilderBase
    {
        /// <summary>
        /// The crop years (newest first), seasons and crops that have fields (Lavoura).
        /// </summary>
        public ArvoreDeLavouras Cria()
        {
            // Distinct leaves one row per combination, so ten fields of the same crop in the same
            // year and season give one crop entry. The inner joins drop fields whose year or crop
            // row is absent.
            var combinacoes = (from lavoura in Db.GetTable<Lavoura>()
                               join ano in Db.GetTable<AnoAgricola>() on lavoura.IdAnoAgricola equals ano.Id
                               join cultura in Db.GetTable<Cultura>() on lavoura.IdCultura equals cultura.Id
                               select new { IdAno = ano.Id, NomeDoAno = ano.AnoFormatado, lavoura.Safra, IdCultura = cultura.Id, NomeDaCultura = cultura.Nome })
                              .Distinct()
                              .ToList();

            var arvore = new ArvoreDeLavouras();
            // Years sort descending by their formatted name compared as a string, seasons
            // ascending by Safra, and crops by name.
            arvore.Anos = combinacoes
                .GroupBy(c => new { c.IdAno, c.NomeDoAno })
                .OrderByDescending(g => g.Key.NomeDoAno)
                .Select(ano => new ArvoreDeLavouras.Ano
                {
                    Id = ano.Key.IdAno,
                    Nome = ano.Key.NomeDoAno,
                    Safras = ano.GroupBy(c => c.Safra).OrderBy(g => g.Key).Select(safra => new ArvoreDeLavouras.Safra
                    {
                        Nome = safra.Key,
                        Culturas = safra.OrderBy(c => c.NomeDaCultura).Select(c => new ArvoreDeLavouras.Cultura { Id = c.IdCultura, Nome = c.NomeDaCultura }).ToList()
                    }).ToList()
                })
                .ToList();
            return arvore;
        }
    }
}
