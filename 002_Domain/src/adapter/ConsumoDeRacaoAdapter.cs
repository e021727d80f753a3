/*
 * Copies a ConsumoDeRacaoBO onto its entity by direct assignment; Quantidade, ConsumoPorAnimal and
 * NumeroDeAnimais are stored as given, and none of them is recalculated from the others.
 */
using Domain.entity;
using Domain.bo;

namespace Domain.adapter
{
    public class ConsumoDeRacaoAdapter : AdapterBase
    {
        public void Adapta (ConsumoDeRacaoBO bo, ConsumoDeRacaoEntity entity)
        {
            entity.Id = bo.Id;
            entity.DataDeReferencia = bo.DataDeReferencia;
            entity.IdAnoAgricola = bo.IdAnoAgricola;
            entity.IdCentroDeCusto = bo.IdCentroDeCusto;
            entity.IdItemDeEstoque = bo.IdItemDeEstoque;
            entity.IdLocalDeArmazenagem = bo.IdLocalDeArmazenagem;
            entity.Quantidade = bo.Quantidade;
            entity.ConsumoPorAnimal = bo.ConsumoPorAnimal;
            entity.NumeroDeAnimais = bo.NumeroDeAnimais;
            // The timestamp is not assigned but handed to the inherited Copia, with the source
            // object's timestamp as the first argument.
            Copia (bo.TimeStamp, entity.TimeStamp);
        }
    }
}
