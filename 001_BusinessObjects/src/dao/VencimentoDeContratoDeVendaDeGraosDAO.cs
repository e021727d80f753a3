/*
 * Returns the maturities of one grain sale contract, earliest date first, through a static entry
 * point that builds a DAO and queries its context.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class VencimentoDeContratoDeVendaDeGraosDAO : DAO<VencimentoDeContratoDeVendaDeGraos>
    {
        public static List<VencimentoDeContratoDeVendaDeGraos> ListaVencimentos(int idContratoDeVenda)
        {
            return new VencimentoDeContratoDeVendaDeGraosDAO().listaVencimentos(idContratoDeVenda);
        }

        private List<VencimentoDeContratoDeVendaDeGraos> listaVencimentos(int idContratoDeVenda)
        {
            // The filter and the ordering are translated to SQL, and ToList runs the query at
            // once.
            var query = db.GetTable<VencimentoDeContratoDeVendaDeGraos>()
                .Where(v => v.IdContratoDeVenda == idContratoDeVenda)
                .OrderBy(v => v.Data);
            return query.ToList();
        }
    }
}
