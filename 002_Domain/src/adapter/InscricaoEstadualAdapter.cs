/*
 * Writes a state registration's id, company, name, active flag and number into its entity, then
 * hands both row versions to the base-class Copia. It only fills the entity passed in.
 */
using Domain.bo;
using Domain.proxy;
using Domain.entity;

namespace Domain.adapter
{
    public class InscricaoEstadualAdapter : AdapterBase
    {
        public void Adapta(InscricaoEstadual inscricao, InscricaoEstadualEntity entity)
        {
            entity.Id = inscricao.Id;
            entity.IdEmpresa = inscricao.IdEmpresa;
            entity.Nome = inscricao.Nome;
            entity.Ativa = inscricao.Ativa;
            entity.Numero = inscricao.Numero;
            Copia(inscricao.TimeStamp, entity.TimeStamp);
        }
    }
}
