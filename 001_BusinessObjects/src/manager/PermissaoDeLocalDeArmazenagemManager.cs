/*
 * Lists PermissaoDeLocalDeArmazenagem records by IdLocalDeArmazenagem or by IdUsuario, and saves
 * or deletes them through GenericService. Each call uses the context returned by
 * WorkingUnit.GetDb().
 */
using System.Collections.Generic;
using Domain.entity;
using BusinessObjects.dataContext;
using System.Linq;

namespace BusinessObjects.manager
{
    public class PermissaoDeLocalDeArmazenagemManager
    {
        public IEnumerable<PermissaoDeLocalDeArmazenagem> ListaPermissoesDoLocal(int idLocal)
        {
            var db = WorkingUnit.GetDb();

            var ret = from permissao in db.GetTable<PermissaoDeLocalDeArmazenagem>()
                      where permissao.IdLocalDeArmazenagem == idLocal
                      select permissao;

            return ret.AsEnumerable();
        }

        public IEnumerable<PermissaoDeLocalDeArmazenagem> ListaPermissoesDoUsuario(int idUsuario)
        {
            var db = WorkingUnit.GetDb();

            // No filter on the location's state is applied here, unlike the account permission
            // listing, so every permission row of the user is returned.
            var ret = from permissao in db.GetTable<PermissaoDeLocalDeArmazenagem>()
                      where permissao.IdUsuario == idUsuario
                      select permissao;

            return ret.AsEnumerable();
        }

        public PermissaoDeLocalDeArmazenagem Salva(PermissaoDeLocalDeArmazenagem permissao)
        {
            var db = WorkingUnit.GetDb();
            return service.GenericService<AppDataContext, PermissaoDeLocalDeArmazenagem>.Save(db, permissao);
        }

        public bool Exclui(PermissaoDeLocalDeArmazenagem permissao)
        {
            var db = WorkingUnit.GetDb();
            // Passes on to the caller whatever boolean GenericService.Delete reports.
            return service.GenericService<AppDataContext, PermissaoDeLocalDeArmazenagem>.Delete(db, permissao);
        }
    }
}
