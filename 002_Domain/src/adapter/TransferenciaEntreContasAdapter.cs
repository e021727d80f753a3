/*
 * Copies an account transfer's key, date, description, transfer-type key and value onto its
 * entity, then passes both timestamps to the base-class Copia helper.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class TransferenciaEntreContasAdapter : AdapterBase
    {
        public void Adapta(TransferenciaEntreContasBO bo, TransferenciaEntreContasEntity entity)
        {
            entity.Data = bo.Data;
            entity.Descricao = bo.Descricao;
            entity.Id = bo.Id;
            entity.IdTipoDeTransferencia = bo.IdTipoDeTransferencia;
            entity.Valor = bo.Valor;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
