using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class VersaoDeOrcamentoAgricolaDAO : DAO<VersaoDeOrcamentoAgricola>
    {
        /// <summary>
        /// The budget version of a crop year at one level ("OPERACIONAL", ...). Like Get, a missing
        /// version yields a new one with Id zero, not null.
        /// </summary>
        public VersaoDeOrcamentoAgricola Consulta(int idAnoAgricola, string nivel)
        {
            var query = from versao in db.GetTable<VersaoDeOrcamentoAgricola>()
                        where versao.IdAnoAgricola == idAnoAgricola && versao.Nivel == nivel
                        select versao;
            return query.FirstOrDefault() ?? new VersaoDeOrcamentoAgricola();
        }
    }
}
