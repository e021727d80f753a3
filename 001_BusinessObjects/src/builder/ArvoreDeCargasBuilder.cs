/*
 * Builds a three-level tree of crop year, season and crop from the loads on record. One distinct
 * query gets every combination of the three, and in-memory grouping then nests and sorts them.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.builder
{
    public class ArvoreDeCargasBuilder
    {
        /// <summary>
        /// Each instance takes its data context from WorkingUnit.GetDb() when it is created.
        /// </summary>
        private readonly AppDataContext Db = WorkingUnit.GetDb();

        /// <summary>
        /// The crop years (newest first), seasons and products of the existing loads; a product is
        /// the crop of the load's stock item, the key ListaCargasPorAnoSafraProduto takes.
        /// </summary>
        public ArvoreDeCargas Cria()
        {
            // The join to the crop is inner, so loads whose stock item has no crop are left out.
            // Distinct leaves one row for each year, season and crop.
            var combinacoes = (from romaneio in Db.GetTable<Romaneio>()
                               join ano in Db.GetTable<AnoAgricola>() on romaneio.IdAnoAgricola equals ano.Id
                               join item in Db.GetTable<ItemDeEstoque>() on romaneio.IdItemDeEstoque equals item.Id
                               join cultura in Db.GetTable<Cultura>() on item.IdCultura equals (int?)cultura.Id
                               select new { IdAno = ano.Id, NomeDoAno = ano.AnoFormatado, romaneio.Safra, IdCultura = cultura.Id, NomeDaCultura = cultura.Nome })
                              .Distinct()
                              .ToList();

            var arvore = new ArvoreDeCargas();
            // Years are sorted by their formatted name, descending, as text. Seasons and crops are
            // sorted by name, ascending.
            arvore.Anos = combinacoes
                .GroupBy(c => new { c.IdAno, c.NomeDoAno })
                .OrderByDescending(g => g.Key.NomeDoAno)
                .Select(ano => new ArvoreDeCargas.Ano
                {
                    Id = ano.Key.IdAno,
                    Nome = ano.Key.NomeDoAno,
                    Safras = ano.GroupBy(c => c.Safra).OrderBy(g => g.Key).Select(safra => new ArvoreDeCargas.Safra
                    {
                        Nome = safra.Key,
                        Produtos = safra.OrderBy(c => c.NomeDaCultura).Select(c => new ArvoreDeCargas.Produto { Id = c.IdCultura, Nome = c.NomeDaCultura }).ToList()
                    }).ToList()
                })
                .ToList();
            return arvore;
        }
    }
}
