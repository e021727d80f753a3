/*
 * Reads grain classification parameters through the data context from the DAO base class, either
 * all of them or those matching one IdVariavel, sorted by IdVariavel.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ParametroDeClassificacaoDeGraosDAO : DAO<ParametroDeClassificacaoDeGraos>
    {
   		public List<ParametroDeClassificacaoDeGraos> ListaParametros()
            {
			var query = from parametro in db.GetTable<ParametroDeClassificacaoDeGraos>()
						orderby parametro.IdVariavel
						select parametro;
            return query.ToList();
            }

        /// <summary>
        /// Static entry point that builds a fresh DAO for each call and delegates to the instance
        /// method.
        /// </summary>
        public static List<ParametroDeClassificacaoDeGraos> GetAllByTabela(int idTabela)
        {
            return new ParametroDeClassificacaoDeGraosDAO().getAllByTabela(idTabela);
        }
        private List<ParametroDeClassificacaoDeGraos> getAllByTabela(int idTabela)
        {
            var query = from parametro in db.GetTable<ParametroDeClassificacaoDeGraos>()
                        where parametro.IdVariavel == idTabela
                        orderby parametro.IdVariavel
                        select parametro;

            return query.ToList();
        }
    }
}
