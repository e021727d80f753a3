/*
 * Lists the user-farm links of one farm for binding. The static GetUsuariosByGranja builds a DAO
 * and runs listaUsuarios, which joins each link to its user and its farm, sorts by user name, and
 * copies both names onto the link entities it returns.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class UsuarioEmGranjaDAO : DAO<UsuarioEmGranja>
    {
        public static BindingList<UsuarioEmGranja> GetUsuariosByGranja(int idGranja)
        {
            return new UsuarioEmGranjaDAO().listaUsuarios(idGranja);
        }

        /// <summary>
        /// The users linked to one farm, ordered by user name, with the user and farm names copied
        /// onto each link.
        /// </summary>
        private BindingList<UsuarioEmGranja> listaUsuarios(int idGranja)
        {
            // These are inner joins, so a link whose user or farm row is missing is left out of
            // the list.
            var usuarios = from usuarioEmGranja in db.GetTable<UsuarioEmGranja>()
                           join usuario in db.GetTable<Usuario>() on usuarioEmGranja.IdUsuario equals usuario.Id
                           join granja in db.GetTable<Granja>() on usuarioEmGranja.IdGranja equals granja.Id
                           where usuarioEmGranja.IdGranja == idGranja
                           orderby usuario.Nome
                           select new { usuarioEmGranja, usuario, granja };
            var list = new List<UsuarioEmGranja>();
            foreach (var item in usuarios)
            {
                item.usuarioEmGranja.NomeDoUsuario = item.usuario.Nome;
                item.usuarioEmGranja.NomeDaGranja = item.granja.Nome;
                list.Add(item.usuarioEmGranja);
            }
            // The filled list is wrapped in a BindingList, so a grid bound to it is told of rows
            // added or removed through the list.
            return new BindingList<UsuarioEmGranja>(list);
        }
    }
}
