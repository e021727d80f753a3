/*
 * Copies a user preference onto its entity as a user key plus a variable name and value pair; no
 * timestamp step is made.
 */
#region Usings

using Domain.entity;
using Domain.bo;

#endregion

namespace Domain.adapter
{
    public class PreferenciaDeUsuarioAdapter : AdapterBase
    {
        public void Adapta(PreferenciaDeUsuarioBO bo, PreferenciaDeUsuario entity)
        {
            entity.IdUsuario = bo.IdUsuario;
            entity.NomeDaVariavel = bo.NomeDaVariavel;  
            entity.ValorDaVariavel = bo.ValorDaVariavel;
        }
    }
}
