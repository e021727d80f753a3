/*
 * Copies a Municipio entity onto a MunicipioBO, including the state's name and sigla that the
 * entity already carries. Copia receives the entity's timestamp first.
 */
using Domain.bo;
using Domain.entity;

namespace Domain.adapter
{
    public class MunicipioAdapter : AdapterBase
    {
        public void Adapta (Municipio entity, MunicipioBO bo)
        {
            bo.CodigoIBGE = entity.CodigoIBGE;
            bo.Id = entity.Id;
            bo.IdEstado = entity.IdEstado;
            bo.Nome = entity.Nome;
            bo.NomeDoEstado = entity.NomeDoEstado;
            bo.SiglaDoEstado = entity.SiglaDoEstado;
            Copia (entity.TimeStamp, bo.TimeStamp);
        }
    }
}
