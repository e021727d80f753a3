/*
 * Turns one rainfall reading into a ChuvaEntity. The date is supplied by the caller rather than
 * read from the item, and the timestamp goes through Copia.
 */
using System;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class LancamentoDeChuvasAdapter : AdapterBase
    {
        public void Adapta (LancamentoDeChuvasBO.Item bo, ChuvaEntity entity, DateTime data)
        {
            entity.Data = data;
            entity.Id = bo.Id;
            entity.IdPluviometro = bo.IdPluviometro;
            entity.Valor = bo.Valor;
            this.Copia (bo.TimeStamp, entity.TimeStamp);
        }
    }
}
