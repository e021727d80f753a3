/*
 * Maps one Equivalencia entry to its entity, tagging it with a caller-supplied domain.
 */
using Domain.bo;
using Domain.entity;

namespace Domain.adapter
{
    public class EquivalenciaAdapter : AdapterBase
    {
        public void Adapta(string dominio, EquivalenciasDTO.Equivalencia dto, EquivalenciaEntity entity)
        {
            // The domain comes from the caller, not the DTO, so every entry adapted in one pass
            // shares it.
            entity.Dominio = dominio;
            entity.Id = dto.Id;
            entity.Variavel = dto.Variavel;
            entity.ValorOriginal = dto.ValorOriginal;
            entity.ValorEquivalente = dto.ValorEquivalente;
            Copia(dto.TimeStamp, entity.TimeStamp);
        }
    }
}
