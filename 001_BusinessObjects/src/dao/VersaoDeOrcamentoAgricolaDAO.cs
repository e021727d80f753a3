using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class VersaoDeOrcamentoAgricolaDAO : DAO<VersaoDeOrcamentoAgricola>
    {
        /// <summary>
        /// The budget version of a crop year at one level ("OPERACIONAL", ...); null when there is
        /// none, so that the callers can create it.
        /// </summary>
        public VersaoDeOrcamentoAgricola Consulta(int idAnoAgricola, string nivel)
        {
            var query = from versao in db.GetTable<VersaoDeOrcamentoAgricola>()
                        where versao.IdAnoAgricola == idAnoAgricola && versao.Nivel == nivel
                        select versao;
            return query.FirstOrDefault();
        }
    }
}
