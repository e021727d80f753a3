/*
 * Copies a storage location's name, state registration, company and business-unit keys and its
 * four boolean settings onto the entity, then passes both timestamps to the base-class Copia
 * helper. The four settings are fuel, grain and input storage, and storage-cost calculation.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class LocalDeArmazenagemAdapter : AdapterBase
    {
        public void Adapta(LocalDeArmazenagemBO bo, LocalDeArmazenagem entity)
        {
            entity.ArmazenaCombustivel = bo.ArmazenaCombustivel;
            entity.ArmazenaGraos = bo.ArmazenaGraos;
            entity.ArmazenaInsumos = bo.ArmazenaInsumos;
            entity.CalculaCustosDeArmazenagem = bo.CalculaCustosDeArmazenagem;
            entity.Id = bo.Id;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdUnidadeDeNegocio = bo.IdUnidadeDeNegocio;
            entity.InscricaoEstadual = bo.InscricaoEstadual;
            entity.Nome = bo.Nome;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
