using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao {
    public partial class LavouraDeOrdemDeServicoDAO {
        /// <summary>
        /// The field rows of every service order linked to the material requisition. As in the
        /// overload by order, the inner join drops rows whose field is missing.
        /// </summary>
        private List<LavouraDeOrdemDeServico> getAll(AppDataContext db, RequisicaoDeMaterial requisicao)
        {
            var idsOrdens = db.GetTable<OrdemDeServicoDeRequisicaoDeMaterial>()
                .Where(vinculo => vinculo.IdRequisicaoDeMaterial == requisicao.Id)
                .Select(vinculo => vinculo.IdOrdemDeServico);

            var query = from lavouraDeOrdemDeServico in db.GetTable<LavouraDeOrdemDeServico>()
                        join lavoura in db.GetTable<Lavoura>() on lavouraDeOrdemDeServico.IdLavoura equals lavoura.Id
                        where idsOrdens.Contains(lavouraDeOrdemDeServico.IdOrdemDeServico)
                        orderby lavouraDeOrdemDeServico.IdOrdemDeServico, lavouraDeOrdemDeServico.Sequencia
                        select new { lavouraDeOrdemDeServico, lavoura };

            var lista = new List<LavouraDeOrdemDeServico>();
            foreach (var d in query)
            {
                lista.Add(new LavouraDeOrdemDeServico(d.lavouraDeOrdemDeServico, d.lavoura));
            }
            return lista;
        }
    }
}
