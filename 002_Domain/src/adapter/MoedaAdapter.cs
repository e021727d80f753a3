/*
 * Copies a currency's key, name and symbol onto its entity, then passes both timestamps to the
 * base-class Copia helper.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class MoedaAdapter : AdapterBase
    {
        public void Adapta(Moeda bo, MoedaEntity entity)
        {
            entity.Id = bo.Id;
            entity.Nome = bo.Nome;
            entity.Simbolo = bo.Simbolo;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
