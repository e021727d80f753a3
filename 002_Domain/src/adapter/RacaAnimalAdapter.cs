/*
 * Writes an animal breed DTO into its entity. Id and name are assigned directly, and the timestamp
 * goes through the base class's Copia.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class RacaAnimalAdapter : AdapterBase
    {
        public void Adapta (RacaAnimalDTO dto, RacaAnimalEntity entity)
        {
            entity.Id = dto.Id;
            entity.Nome = dto.Nome;
            this.Copia (dto.TimeStamp, entity.TimeStamp);
        }
    }
}
