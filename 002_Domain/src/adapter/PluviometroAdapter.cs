/*
 * Maps a rain gauge business object in two directions: onto a list-row DTO that shows the farm by
 * name, and onto the stored entity, which keeps the farm's id and the timestamp.
 */
using Domain.bo;
using Domain.entity;
using Domain.dto;

namespace Domain.adapter
{
    public class PluviometroAdapter : AdapterBase
    {
        public void Adapta (PluviometroBO bo, PluviometrosDTO.Pluviometro dto)
        {
            dto.Ativo = bo.Ativo;
            dto.Id = bo.Id;
            dto.Nome = bo.Nome;
            dto.NomeDaFazenda = bo.NomeDaFazenda;
        }

        public void Adapta (PluviometroBO bo, PluviometroEntity entity)
        {
            entity.Ativo = bo.Ativo;
            entity.Id = bo.Id;
            entity.IdFazenda = bo.IdFazenda;
            entity.Nome = bo.Nome;
            Copia (bo.TimeStamp, entity.TimeStamp);
        }
    }
}
