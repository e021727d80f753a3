/*
 * Manages farms (granjas) together with their authorized users and their associated cost centers.
 * Saving replaces both association lists: the stored rows are deleted, and the lists carried by
 * the object are written back with their ids reset. Both Salva and Consulta return the farm
 * reloaded from storage.
 */
using System.Collections.Generic;
using Domain.entity;
using System.ComponentModel;
using BusinessObjects.dataContext;
using BusinessObjects.dao;
using System.Linq;

namespace BusinessObjects.manager
{
    public class GranjaManager
    {
        public List<Granja> Lista(bool ativas, bool inativas)
        {
            List<Granja> lista = GranjaDAO.SelectAll(ativas, inativas);            
            foreach (Granja p in lista)
            {
                // Runs one user query per farm, so the number of queries grows with the size of
                // the list.
                p.UsuariosAutorizados = UsuarioEmGranjaDAO.GetUsuariosByGranja(p.Id);
            }
            return lista;
        }

        public Granja Consulta(int idGranja)
        {
            Granja granja = GranjaDAO.Get(idGranja);
            // Consulta loads cost centers as well, while Lista loads only the users.
            granja.UsuariosAutorizados = UsuarioEmGranjaDAO.GetUsuariosByGranja(granja.Id);
            granja.CentrosDeCustosAssociados = new CentroDeCustoEmGranjaDAO().Lista(granja.Id);
            return granja;
        }

        public Granja Salva(Granja granja)
        {
            // Save geral da entidade
            GranjaDAO.Save(granja);

            // Save dos usuarios
            BindingList<UsuarioEmGranja> usuariosLista = UsuarioEmGranjaDAO.GetUsuariosByGranja(granja.Id);
            UsuarioEmGranjaDAO.Delete(usuariosLista.ToList());
            foreach (UsuarioEmGranja u in granja.UsuariosAutorizados)
            {
                // Ids are cleared and the farm id is set, so the links are saved as fresh rows
                // after the old ones were deleted.
                u.Id = 0;
                u.IdGranja = granja.Id;
            }
            UsuarioEmGranjaDAO.Save(granja.UsuariosAutorizados.ToList());

            // Save dos centros
            BindingList<CentroDeCustoEmGranja> usuariosCentrosDeCusto = new CentroDeCustoEmGranjaDAO().Lista(granja.Id);
            CentroDeCustoEmGranjaDAO.Delete(usuariosCentrosDeCusto.ToList());
            foreach (CentroDeCustoEmGranja u in granja.CentrosDeCustosAssociados)
            {
                // Cost centers follow the same replace-all pattern as the users.
                u.Id = 0;
                u.IdGranja = granja.Id;
            }
            CentroDeCustoEmGranjaDAO.Save(granja.CentrosDeCustosAssociados.ToList());

            return Consulta(granja.Id);
        }

        public void Exclui(Granja granja)
        {
            GranjaDAO.Delete(granja);
        }
    }
}
