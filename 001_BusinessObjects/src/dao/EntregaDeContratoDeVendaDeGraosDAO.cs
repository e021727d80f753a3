/*
 * Lists grain sale contract deliveries whose IdContratoDeVenda matches. The static entry point
 * creates a fresh DAO and runs the query on that instance's db.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class EntregaDeContratoDeVendaDeGraosDAO:DAO<EntregaDeContratoDeVendaDeGraos>
    {

        public static List<EntregaDeContratoDeVendaDeGraos> ListaEntregas(int idContratoDeVenda)
        {
            return new EntregaDeContratoDeVendaDeGraosDAO().listaEntregas(idContratoDeVenda);
        }

        private List<EntregaDeContratoDeVendaDeGraos> listaEntregas(int idContratoDeVenda)
        {
            var queryEntregaDeContratoDeVendaDeGraos = db.GetTable<EntregaDeContratoDeVendaDeGraos>();

            var query = queryEntregaDeContratoDeVendaDeGraos.Where
                (e => e.IdContratoDeVenda == idContratoDeVenda);

            // ToList runs the query immediately; a contract with no deliveries gives an empty
            // list.
            return query.ToList();
        }
    }
}
