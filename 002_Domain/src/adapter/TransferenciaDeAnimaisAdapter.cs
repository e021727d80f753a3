/*
 * Persists an animal transfer as the ids of its two stock movements, plus the TimeStamp.
 */
namespace Domain.adapter
{
    using Domain.bo;
    using Domain.entity;
    public class TransferenciaDeAnimaisAdapter : AdapterBase
    {
        public void Adapta(TransferenciaDeAnimaisBO bo, TransferenciaDeAnimaisEntity entity)
        {
            entity.Id = bo.Id;
            // Both MovimentoDeOrigem and MovimentoDeDestino are dereferenced, so each must be
            // non-null.
            entity.IdMovimentoDeOrigem = bo.MovimentoDeOrigem.Id;
            entity.IdMovimentoDeDestino = bo.MovimentoDeDestino.Id;

            this.Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
