/*
 * Saves, deletes and counts users; Salva inserts when Id is 0 and otherwise passes the user to
 * attach, and Exclui loads the row before deleting it.
 */
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class UsuarioDAO : DAO<Usuario>
    {
        public Usuario Salva(Usuario usuario)
        {
            if (usuario.Id == 0)
            {
                db.GetTable<Usuario>().InsertOnSubmit(usuario);
            }
            else
            {
                attach(usuario);
            }
            db.SubmitChanges();
            return usuario;
        }

        public void Exclui(int id)
        {
            var usuario = db.GetTable<Usuario>().Where(u => u.Id == id).FirstOrDefault();
            // An unknown id is ignored: nothing is deleted and no changes are submitted.
            if (usuario == null)
            {
                return;
            }
            db.GetTable<Usuario>().DeleteOnSubmit(usuario);
            db.SubmitChanges();
        }

        /// <summary>
        /// The number of active users, compared by the licence check with the licensed count.
        /// </summary>
        public int ContaUsuariosAtivos()
        {
            // The count runs in the database over the Ativo flag.
            return db.GetTable<Usuario>().Count(usuario => usuario.Ativo);
        }
    }
}
