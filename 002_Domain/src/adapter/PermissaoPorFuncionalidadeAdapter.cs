/*
 * Copies a permission's key, interface-element and profile keys and its State onto the entity.
 * Unlike most adapters here, it makes no Copia timestamp call.
 */
#region

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class PermissaoPorFuncionalidadeAdapter : AdapterBase
    {
        public void Adapta(PermissaoPorFuncionalidadeBO bo, PermissaoPorFuncionalidade entity)
        {
            entity.Id = bo.Id;
            entity.IdElementoDeInterface = bo.IdElementoDeInterface;
            entity.IdPerfil = bo.IdPerfil;
            entity.State = bo.State;
        }
    }
}
