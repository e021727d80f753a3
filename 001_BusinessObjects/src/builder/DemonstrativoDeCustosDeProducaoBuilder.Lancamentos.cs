using System.Linq;
using Domain.dto;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class DemonstrativoDeCustosDeProducaoBuilder
    {
        /// <summary>
        /// Sums, per account, the entries posted to the selected cost centres (forecasts left
        /// out) and stores the amount in ValorTotal of the account rows, with the sign of the
        /// account's nature: debits less credits for a DEVEDORA account, the reverse otherwise.
        /// </summary>
        private void carregaLancamentos(DemonstrativoDeCustosDeProducao.Filtro filtro)
        {
            var idsCentros = filtro.IdsCentrosDeCustosSelecionados;
            var movimentos = (from p in db.GetTable<ViewPartidaContabil>()
                              where p.PartidaIdCentroDeCusto != null
                                 && idsCentros.Contains(p.PartidaIdCentroDeCusto.Value)
                                 && !p.LancamentoIsPrevisao
                              group p by p.PartidaIdContaContabil into g
                              select new
                              {
                                  IdContaContabil = g.Key,
                                  ValorDebitos = g.Sum(p => p.PartidaNatureza == "DEBITO" ? p.PartidaValor : 0),
                                  ValorCreditos = g.Sum(p => p.PartidaNatureza == "CREDITO" ? p.PartidaValor : 0)
                              }).ToDictionary(m => m.IdContaContabil);

            foreach (var detail in this.demonstrativo.Details)
            {
                if (detail.GrupoDeOrcamentoAgricola != null && movimentos.ContainsKey(detail.IdConta))
                {
                    var movimento = movimentos[detail.IdConta];
                    detail.ValorTotal = detail.Natureza == "DEVEDORA" ? movimento.ValorDebitos - movimento.ValorCreditos : movimento.ValorCreditos - movimento.ValorDebitos;
                }
            }
        }
    }
}
