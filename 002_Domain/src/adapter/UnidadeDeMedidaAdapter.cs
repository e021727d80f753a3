/*
 * Copies a unit of measure's abbreviation, kilogram conversion factor, base-unit key and Multiplo
 * value onto the entity, then passes both timestamps to the base-class Copia helper.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class UnidadeDeMedidaAdapter : AdapterBase
    {
        public void Adapta(UnidadeDeMedidaBO bo, UnidadeDeMedida entity)
        {
            entity.Abreviatura = bo.Abreviatura;
            entity.FatorDeConversaoParaKg = bo.FatorDeConversaoParaKg;
            entity.Id = bo.Id;
            entity.IdUnidadeBasica = bo.IdUnidadeBasica;
            entity.Multiplo = bo.Multiplo;
            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
