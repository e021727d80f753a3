/*
 * Reads the company access permissions of one company or one user through the DAO. It can also
 * replace them: the method lists the current set, deletes it, then inserts the new set.
 */
using System.Collections.Generic;
using Domain.entity;
using BusinessObjects.dao;

namespace BusinessObjects.manager
{
    public class PermissaoDeAcessoAEmpresaManager
    {
        public List<PermissaoDeAcessoAEmpresa> ListaPermissoesDaEmpresa(int idEmpresa)
        {
            var permissaoDao = new PermissaoDeAcessoAEmpresaDAO();
            return permissaoDao.ListaPermissoesDaEmpresa(idEmpresa);
        }

        public List<PermissaoDeAcessoAEmpresa> ListaPermissoesDoUsuario(int idUsuario)
        {
            var permissaoDao = new PermissaoDeAcessoAEmpresaDAO();
            return permissaoDao.ListaPermissoesDoUsuario(idUsuario);
        }

        /// <summary>
        /// The new set replaces the old one completely. For example, three stored permissions and
        /// two new ones leave two. An empty sequence deletes them all. The new permissions are
        /// inserted as given, and their company is not checked against idEmpresa.
        /// </summary>
        public void SubstituiPermissoesDaEmpresa(int idEmpresa, IEnumerable<PermissaoDeAcessoAEmpresa> novasPermissoes)
        {
            var permissaoDao = new PermissaoDeAcessoAEmpresaDAO();

            var permissoesAntigas = permissaoDao.ListaPermissoesDaEmpresa(idEmpresa);
            permissaoDao.Exclui(permissoesAntigas);

            permissaoDao.Inclui(novasPermissoes);
        }

        /// <summary>
        /// This works like the company replacement, but it selects the rows to delete by user. The
        /// inserted permissions are not checked against idUsuario.
        /// </summary>
        public void SubstituiPermissoesDoUsuario(int idUsuario, IEnumerable<PermissaoDeAcessoAEmpresa> novasPermissoes)
        {
            var permissaoDao = new PermissaoDeAcessoAEmpresaDAO();

            var permissoesAntigas = permissaoDao.ListaPermissoesDoUsuario(idUsuario);
            permissaoDao.Exclui(permissoesAntigas);

            permissaoDao.Inclui(novasPermissoes);
        }
    }
}
