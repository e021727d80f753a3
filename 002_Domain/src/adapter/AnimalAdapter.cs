/*
 * Writes an AnimalBO's fields onto an existing AnimalEntity in place; nothing is created or
 * returned.
 */
using Domain.bo;
using Domain.entity;

namespace Domain.adapter
{
    public class AnimalAdapter : AdapterBase
    {
        public void Adapta(AnimalBO bo, AnimalEntity entity)
        {
            entity.Categoria = bo.Categoria;
            entity.Codigo = bo.Codigo;
            entity.Id = bo.Id;
            entity.IdRaca = bo.IdRaca;
            entity.Procedencia = bo.Procedencia;
        }
    }
}
