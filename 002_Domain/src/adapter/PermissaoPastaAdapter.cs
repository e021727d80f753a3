/*
 * Copies a folder permission, pairing an IdPasta with an IdUsuario, onto its entity, with Copia
 * run on the timestamp first.
 */
using Domain.entity;
using Domain.bo;

namespace Domain.adapter
{
    public class PermissaoPastaAdapter : AdapterBase
    {
        public void Adapta(PermissaoPasta bo, PermissaoPastaEntity entity)
        {
            Copia(bo.TimeStamp, entity.TimeStamp);
            entity.Id = bo.Id;
            entity.IdPasta = bo.IdPasta;
            entity.IdUsuario = bo.IdUsuario;
        }
    }
}
