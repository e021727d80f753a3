/*
 * Reads and writes Perfil records through the data context from WorkingUnit.GetDb().
 * GenericService handles lookup, save and delete, while plain LINQ queries handle listing and the
 * two checks callers make before saving or deleting.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.dataContext;
using BusinessObjects.service;

namespace BusinessObjects.manager
{
    public class PerfilManager
    {
        public Perfil Consulta(int id)
        {
            return GenericService<AppDataContext, Perfil>.GetEntityById(WorkingUnit.GetDb(), id);
        }

        public IEnumerable<Perfil> Lista()
        {
            var db = WorkingUnit.GetDb();

            var ret = from perfil in db.GetTable<Perfil>()
                      select perfil;

            return ret.AsEnumerable();
        }

        public Perfil Salva(Perfil perfil)
        {
            return GenericService<AppDataContext, Perfil>.Save(WorkingUnit.GetDb(), perfil);
        }

        public bool Exclui(Perfil perfil)
        {
            return GenericService<AppDataContext, Perfil>.Delete(WorkingUnit.GetDb(), perfil);
        }


        /// <summary>
        /// Indica se o Perfil é único na base de dados 
        /// </summary>
        public bool IsUnico(Perfil pPerfil)
        {
            var db = WorkingUnit.GetDb();

            // The profile's own Id is excluded, so an existing profile that keeps its name still
            // counts as unique. For example, renaming profile 5 to a name already used by profile
            // 7 yields false.
            var ret = from perfil in db.GetTable<Perfil>()
                      where perfil.Nome == pPerfil.Nome && perfil.Id != pPerfil.Id
                      select perfil;

            return !ret.Any();
        }

        /// <summary>
        /// Indica se um perfil pode ser excluído, levando em conta pendências no sistema
        /// </summary>
        public bool PodeExcluir(int idPerfil)
        {
            var db = WorkingUnit.GetDb();

            // The only pending item checked is a Usuario linked to this profile; if any such user
            // exists, deletion is refused.
            var usuarios = from usuario in db.GetTable<Usuario>()
                           where usuario.IdPerfil == idPerfil
                           select usuario;

            return !usuarios.Any();
        }
    }
}
