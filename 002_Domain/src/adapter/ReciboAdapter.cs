/*
 * Copies a receipt's key, issue date, value, text, origin type and origin key onto the entity,
 * then passes both timestamps to the base-class Copia helper.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class ReciboAdapter : AdapterBase
    {
        public void Adapta(Recibo bo, ReciboEntity entity)
        {
            entity.Id = bo.Id;
            entity.DataDeEmissao = bo.DataDeEmissao;
            entity.Valor = bo.Valor;
            entity.Origem = bo.Origem;
            entity.IdOrigem = bo.IdOrigem;
            entity.Texto = bo.Texto;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
