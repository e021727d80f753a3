/*
 * Looks up one AutorizacaoDePagamentoDeServicos by id through the context held by DAO, returning
 * null when no row matches.
 */
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao {
	public class AutorizacaoDePagamentoDeServicosDAO : DAO<AutorizacaoDePagamentoDeServicos> {

		public AutorizacaoDePagamentoDeServicos Consulta(int idAutorizacao) {
			var query =
				from AutorizacaoDePagamentoDeServicos autorizacao in db.AutorizacoesDePagamentoDeServicos
				where autorizacao.Id == idAutorizacao
				select autorizacao;
			return query.FirstOrDefault();
		}
	}
}
