/*
 * Turns one item of a MovimentoDeRebanhoDTO into an AnimalBO and attaches the given repositorio to
 * it. The animal id, Codigo, Categoria, IdRaca and Procedencia are copied as they are.
 */
using Domain.bo;
using Domain.dto;
using Domain.interfaces;

namespace Domain.factory
{
    public class AnimalFactory
    {
        public AnimalBO CriaAnimal(MovimentoDeRebanhoDTO.Item item, IRepositorio repositorio)
        {
            return new AnimalBO
                       {
                           Repositorio = repositorio,
                           Categoria = item.Categoria,
                           Codigo = item.Codigo,
                           Id = item.IdAnimal,
                           IdRaca = item.IdRaca,
                           Procedencia = item.Procedencia
                       };
        }
    }
}
