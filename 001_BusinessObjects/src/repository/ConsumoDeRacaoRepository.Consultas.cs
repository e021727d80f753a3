/*
 * Builds a deferred query of feed consumptions as business objects. It copies the stored fields
 * and adds the display names of the year, cost centre, stock item and storage location each
 * consumption refers to. Nothing runs until the query is enumerated, so filters added to it are
 * executed in the database together with the joins.
 */
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class ConsumoDeRacaoRepository
    {
        /// <summary>
        /// Feed consumptions with the names of their year, cost centre, item and location.
        /// </summary>
        private IQueryable<ConsumoDeRacaoBO> QueryConsumosBO
        {
            get
            {
                // These are inner joins, so a consumption whose year, cost centre, item or
                // location has no matching row is left out of the results instead of coming back
                // with a null name. No ordering is applied here.
                return from consumo in Db.GetTable<ConsumoDeRacaoEntity>()
                       join ano in Db.GetTable<AnoAgricola>() on consumo.IdAnoAgricola equals ano.Id
                       join centro in Db.GetTable<CentroDeCusto>() on consumo.IdCentroDeCusto equals centro.Id
                       join item in Db.GetTable<ItemDeEstoque>() on consumo.IdItemDeEstoque equals item.Id
                       join local in Db.GetTable<LocalDeArmazenagem>() on consumo.IdLocalDeArmazenagem equals local.Id
                       select new ConsumoDeRacaoBO
                       {
                           Id = consumo.Id,
                           TimeStamp = consumo.TimeStamp,
                           IdAnoAgricola = consumo.IdAnoAgricola,
                           IdCentroDeCusto = consumo.IdCentroDeCusto,
                           DataDeReferencia = consumo.DataDeReferencia,
                           IdItemDeEstoque = consumo.IdItemDeEstoque,
                           IdLocalDeArmazenagem = consumo.IdLocalDeArmazenagem,
                           NumeroDeAnimais = consumo.NumeroDeAnimais,
                           ConsumoPorAnimal = consumo.ConsumoPorAnimal,
                           Quantidade = consumo.Quantidade,
                           DescricaoDoAnoAgricola = ano.AnoFormatado,
                           NomeDoCentroDeCusto = centro.Nome,
                           NomeDoItemDeEstoque = item.Nome,
                           NomeDoLocalDeArmazenagem = local.Nome
                       };
            }
        }
    }
}
