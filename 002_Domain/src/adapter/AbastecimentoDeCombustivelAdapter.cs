/*
 * Copies a fuel-supply entity onto its proxy field by field, with no conversion or lookup. The
 * proxy gets both the ids and the display names (farm, operation, operator, item, storage
 * location, agricultural year caption) exactly as the entity holds them.
 */
namespace Domain.adapter
{
    using Domain.entity;
    using Domain.proxy;

    /// <summary>
    /// Every proxy property is overwritten from the entity, Id included. A maintainer adding a
    /// field to both types must add a line here too, since nothing is mapped automatically.
    /// </summary>
    public class AbastecimentoDeCombustivelAdapter : AdapterBase
    {
        /// <summary>
        /// Adapta os dados da entidade de persistência para o proxy.
        /// </summary>
        public void Adapta(AbastecimentoDeCombustivel entity, AbastecimentoDeCombustivelProxy proxy)
        {
            proxy.CaptionDoAnoAgricola = entity.CaptionDoAnoAgricola;
            proxy.CodigoDeFrotaDoItemDeImobilizado = entity.CodigoDeFrotaDoItemDeImobilizado;
            proxy.CustoMedio = entity.CustoMedio;
            proxy.DataReferencia = entity.DataReferencia;
            proxy.HorimetroOdometro = entity.HorimetroOdometro;
            proxy.Id = entity.Id;
            proxy.IdAnoAgricola = entity.IdAnoAgricola;
            proxy.IdItemDeEstoque = entity.IdItemDeEstoque;
            proxy.IdLocalDeArmazenagem = entity.IdLocalDeArmazenagem;
            proxy.NomeDaFazenda = entity.NomeDaFazenda;
            proxy.NomeDaOperacao = entity.NomeDaOperacao;
            proxy.NomeDoItemDeEstoque = entity.NomeDoItemDeEstoque;
            proxy.NomeDoItemDeImobilizado = entity.NomeDoItemDeImobilizado;
            proxy.NomeDoLocalDeArmazenagem = entity.NomeDoLocalDeArmazenagem;
            proxy.NomeDoOperador = entity.NomeDoOperador;
            proxy.Quantidade = entity.Quantidade;
            proxy.ValorTotal = entity.ValorTotal;
        }
    }
}
