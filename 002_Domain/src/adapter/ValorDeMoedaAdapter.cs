/*
 * Copies a currency quote's key, date, currency key and buy and sell values onto its entity, then
 * passes both timestamps to the base-class Copia helper.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class ValorDeMoedaAdapter : AdapterBase
    {
        public void Adapta(ValorDeMoeda bo, ValorDeMoedaEntity entity)
        {
            entity.Id = bo.Id;
            entity.Data = bo.Data;
            entity.IdMoeda = bo.IdMoeda;
            entity.ValorCompra = bo.ValorCompra;
            entity.ValorVenda = bo.ValorVenda;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
