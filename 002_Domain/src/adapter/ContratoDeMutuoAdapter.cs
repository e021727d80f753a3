/*
 * Copies a ContratoDeMutuoDTO's fields into an existing ContratoDeMutuoEntity.
 */
using Domain.dto;
using Domain.entity;

namespace Domain.adapter
{
    public class ContratoDeMutuoAdapter : AdapterBase
    {
        public void Adapta(ContratoDeMutuoDTO dto, ContratoDeMutuoEntity entity)
        {
            entity.Ativo = dto.Ativo;
            entity.Data = dto.Data;
            entity.Id = dto.Id;
            entity.IdCedente = dto.IdCedente;
            entity.IdContaContabilCedente = dto.IdContaContabilCedente;
            entity.IdContaContabilFavorecido = dto.IdContaContabilFavorecido;
            entity.IdContaCorrentePagamentos = dto.IdContaCorrentePagamentos;
            entity.IdFavorecido = dto.IdFavorecido;
            entity.PermitePagamentos = dto.PermitePagamentos;
            // The copy runs last, so if it throws on a short destination array, the other fields
            // are already overwritten.
            Copia(dto.TimeStamp, entity.TimeStamp);
        }
    }
}
