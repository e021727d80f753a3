/*
 * Queries and maintains Usuario records. Reads go through the data context from WorkingUnit.GetDb,
 * and saves and deletes go through UsuarioDAO.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.service;
using Domain.entity;

namespace BusinessObjects.manager
{
    public class UsuarioManager
    {
        public Usuario Consulta(int id)
        {
            return GenericService<AppDataContext, Usuario>.GetEntityById(WorkingUnit.GetDb(), id);
        }

        public Usuario Consulta(string nome, string senha)
        {
            AppDataContext db = WorkingUnit.GetDb();
            IEnumerable<Usuario> usuarios = db.GetTable<Usuario>().Where(usuario => (usuario.Nome == nome) && (usuario.Senha == senha));
            // When no user matches both name and password, an empty Usuario is returned instead of
            // null, so callers must check its fields.
            if (!usuarios.Any()) return new Usuario();

            return usuarios.First();
        }

        public IEnumerable<Usuario> Lista()
        {
            AppDataContext db = WorkingUnit.GetDb();
            // The table query is returned as an enumerable, so rows are read only when the caller
            // enumerates it.
            return db.GetTable<Usuario>().Select(usuario => usuario).AsEnumerable();
        }

        public IEnumerable<Usuario> Lista(int situacao)
        {
            AppDataContext db = WorkingUnit.GetDb();
            // A situacao of 1 selects active users; any other value selects inactive ones.
            return db.GetTable<Usuario>().Where(usuario => usuario.Ativo == (situacao == 1)).AsEnumerable();
        }

        public Usuario Salva(Usuario usuario)
        {
            new UsuarioDAO().Salva(usuario);
            return usuario;
        }

        public void Exclui(int id)
        {
            new UsuarioDAO().Exclui(id);
        }
    }
}
