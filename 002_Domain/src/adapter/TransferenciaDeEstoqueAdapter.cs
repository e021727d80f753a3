/*
 * Copies a stock transfer of one item and lot between two locations onto its entity, field by
 * field.
 */
namespace Domain.adapter
{
    using Domain.bo;
    using Domain.entity;
    public class TransferenciaDeEstoqueAdapter : AdapterBase
    {
        public void Adapta(TransferenciaDeEstoqueBO bo, TransferenciaDeEstoque entity)
        {
            entity.Id = bo.Id;
            entity.DataReferencia = bo.DataReferencia;
            entity.IdItemDeEstoque = bo.IdItemDeEstoque;
            entity.IdLocalDeDestino = bo.IdLocalDeDestino;
            entity.IdLocalDeOrigem = bo.IdLocalDeOrigem;
            entity.NumeroDoLote = bo.NumeroDoLote;
            entity.Quantidade = bo.Quantidade;

            // The TimeStamp is passed to Copia after the data fields are set.
            this.Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
