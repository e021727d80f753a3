/*
 * Reads and changes the permissions that link users to the companies they may access. The list
 * methods filter permission rows by company or by user. Exclui and Inclui queue each given row and
 * then send all of the changes in one SubmitChanges call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class PermissaoDeAcessoAEmpresaDAO : DAO<PermissaoDeAcessoAEmpresa>
    {
        public List<PermissaoDeAcessoAEmpresa> ListaPermissoesDaEmpresa(int idEmpresa)
        {
            IQueryable<PermissaoDeAcessoAEmpresa> query = from permissao in db.GetTable<PermissaoDeAcessoAEmpresa>()
                                                          where permissao.IdEmpresa == idEmpresa
                                                          select permissao;
            return query.ToList();
        }

        public List<PermissaoDeAcessoAEmpresa> ListaPermissoesDoUsuario(int idUsuario)
        {
            IQueryable<PermissaoDeAcessoAEmpresa> query = from permissao in db.GetTable<PermissaoDeAcessoAEmpresa>()
                                                          where permissao.IdUsuario == idUsuario
                                                          select permissao;
            return query.ToList();
        }

        /// <summary>
        /// Returns only the company ids; if a user has two rows for the same company, that id
        /// appears twice.
        /// </summary>
        public List<int> ListaIdsDasEmpresasPermitidas(int idUsuario)
        {
            IQueryable<int> query = from permissao in db.GetTable<PermissaoDeAcessoAEmpresa>()
                                    where permissao.IdUsuario == idUsuario
                                    select permissao.IdEmpresa;
            return query.ToList();
        }

        /// <summary>
        /// DeleteOnSubmit needs rows tracked by db, such as those returned by the list methods
        /// above on this same context; an empty sequence queues nothing.
        /// </summary>
        public void Exclui(IEnumerable<PermissaoDeAcessoAEmpresa> permissoes)
        {
            foreach (PermissaoDeAcessoAEmpresa permissao in permissoes)
            {
                db.GetTable<PermissaoDeAcessoAEmpresa>().DeleteOnSubmit(permissao);
            }
            db.SubmitChanges();
        }

        /// <summary>
        /// New rows are inserted only when SubmitChanges runs after the loop, so all of them are
        /// sent together.
        /// </summary>
        public void Inclui(IEnumerable<PermissaoDeAcessoAEmpresa> permissoes)
        {
            foreach (PermissaoDeAcessoAEmpresa permissao in permissoes)
            {
                db.GetTable<PermissaoDeAcessoAEmpresa>().InsertOnSubmit(permissao);
            }
            db.SubmitChanges();
        }
    }
}
