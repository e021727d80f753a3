/*
 * Copies a business unit's key, name and parent-unit key onto its entity, then passes both
 * timestamps to the base-class Copia helper.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class UnidadeDeNegocioAdapter : AdapterBase
    {
        public void Adapta(UnidadeDeNegocioBO bo, UnidadeDeNegocio entity)
        {
            entity.Id = bo.Id;
            entity.IdUnidadeMae = bo.IdUnidadeMae;
            entity.Nome = bo.Nome;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
