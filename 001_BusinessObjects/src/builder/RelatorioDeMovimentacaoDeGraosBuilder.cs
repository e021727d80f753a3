using System.Collections.Generic;
using System.Linq;
using Domain.view;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Grain movements (loads) of a crop year and season, as the movement view gives them.
    /// </summary>
    public class RelatorioDeMovimentacaoDeGraosBuilder : BuilderBase
    {
        public IEnumerable<ViewMovimentacaoDeGraos> MontaRelatorio(int idAnoAgricola, string safra)
        {
            return Db.GetTable<ViewMovimentacaoDeGraos>()
                     .Where(m => m.IdAnoAgricola == idAnoAgricola && m.Safra == safra)
                     .OrderBy(m => m.NomeItemDeEstoque)
                     .ThenBy(m => m.TipoDeOrigem)
                     .ThenBy(m => m.LocalDeOrigem)
                     .ToList();
        }
    }
}
