/*
 * Returns the ServicoISS list for display, filtered and sorted in memory after loading the whole
 * table.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ServicoISSDAO : DAO<ServicoISS>
    {
        public List<ServicoISS> Lista()
        {
            var servicos = from servico in db.GetTable<ServicoISS>()
                                     select servico;

            // Drops rows with Subcodigo 0 or below and descriptions containing VETADO in any case;
            // codes (2,3),(1,5),(1,2) sort to (1,2),(1,5),(2,3).
            var servicosOrdenados = servicos.ToList().Where<ServicoISS>(servico => servico.Subcodigo > 0 && !servico.Descricao.ToUpper().Contains("VETADO"))
                                                                             .OrderBy(servico => servico.CodigoPrincipal)
                                                                                .ThenBy(servico => servico.Subcodigo);

            return servicosOrdenados.ToList();
        }
    }
}
