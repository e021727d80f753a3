/*
 * Lists the installments of one purchase order, sorted by NumeroParcela, through the base class's
 * data context. An unknown order id yields an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ParcelaDeOrdemDeCompraDAO : DAO<ParcelaDeOrdemDeCompra>
    {
	    public List<ParcelaDeOrdemDeCompra> ListaParcelas(int idOrdemDeCompra)
		{ 
			var query = from parcela in db.GetTable<ParcelaDeOrdemDeCompra>()
						where parcela.IdOrdemDeCompra == idOrdemDeCompra
						orderby parcela.NumeroParcela
						select parcela;
            return query.ToList();					
		}
    }
}
