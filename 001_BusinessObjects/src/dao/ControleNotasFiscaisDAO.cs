using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ControleNotasFiscaisDAO : DAO<ControleNotasFiscais>
    {
        /// <summary>
        /// The numbering control of a company's notes of one type and series; null when the
        /// series has none yet.
        /// </summary>
        public ControleNotasFiscais Consulta(int idEmpresa, string tipoDeNota, string serie)
        {
            var query = from controle in db.GetTable<ControleNotasFiscais>()
                        where controle.IdEmpresa == idEmpresa && controle.TipoDeNota == tipoDeNota && controle.Serie == serie
                        select controle;
            return query.FirstOrDefault();
        }
    }
}
