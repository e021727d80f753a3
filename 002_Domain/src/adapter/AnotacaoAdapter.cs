/*
 * Fills an AnotacaoEntity from an AnotacaoBO by assigning each field one to one. The timestamp
 * goes through the base class's Copia instead of a plain assignment.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class AnotacaoAdapter : AdapterBase
    {
        public void Adapta (AnotacaoBO bo , AnotacaoEntity entity)
        {
            entity.DataDeAlteracao = bo.DataDeAlteracao;
            entity.DataDeCriacao = bo.DataDeCriacao;
            entity.Id = bo.Id;
            entity.IdMotivo = bo.IdMotivo;
            entity.IdObjeto = bo.IdObjeto;
            entity.IdUsuario = bo.IdUsuario;
            entity.IdVinculo = bo.IdVinculo;
            entity.Texto = bo.Texto;
            // Reads bo.Timestamp on the BO side and entity.TimeStamp on the entity side. The
            // entity's existing TimeStamp object is passed in, not reassigned.
            this.Copia (bo.Timestamp, entity.TimeStamp);
        }
    }
}
