using System.Linq;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public class UsuarioRepository : RepositoryBase, IUsuarioRepository
    {
        /// <summary>
        /// Null when no user has this id.
        /// </summary>
        public Usuario Consulta(int idUsuario)
        {
            return Db.GetTable<Usuario>().Where(u => u.Id == idUsuario).FirstOrDefault();
        }

        /// <summary>
        /// The profile of the user; null when no user has this id.
        /// </summary>
        public int? ConsultaIdPerfilDeUsuario(int idUsuario)
        {
            return Db.GetTable<Usuario>().Where(u => u.Id == idUsuario).Select(u => (int?)u.IdPerfil).FirstOrDefault();
        }
    }
}
