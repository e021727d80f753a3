/*
 * Loads supplier invoices either by a set of ids or by the service payment authorization that pays
 * their freight.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class NotaFiscalDeFornecedorDAO : DAO<NotaFiscalDeFornecedor>
    {
        public List<NotaFiscalDeFornecedor> Lista(IEnumerable<int> idsNotas)
        {
            // The ids are copied into a list once, so the query's Contains works on a concrete
            // collection; an empty set yields an empty result.
            List<int> ids = idsNotas.ToList();
            return db.GetTable<NotaFiscalDeFornecedor>().Where(nota => ids.Contains(nota.Id)).ToList();
        }

        /// <summary>
        /// The supplier invoices whose freight is paid by the given service payment authorization.
        /// </summary>
        public List<NotaFiscalDeFornecedor> ListaNotasVinculadasAAutorizacaoDePagamentoDeServicos(int idAutorizacao)
        {
            return db.GetTable<NotaFiscalDeFornecedor>()
                .Where(nota => nota.IdAutorizacaoDePagamentoDoFrete == idAutorizacao)
                .ToList();
        }
    }
}
