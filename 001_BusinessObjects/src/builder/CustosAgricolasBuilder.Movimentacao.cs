using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class CustosAgricolasBuilder
    {
        /// <summary>
        /// Area and production of the crop's fields (Lavoura) in the season and cost centres. The
        /// production is the estimated one (area x yield) when the criterion says so, otherwise
        /// the net weight of the loads received from those fields.
        /// </summary>
        private void carregaProducaoEArea(CustosAgricolasBO custosAgricolas, FiltroDeCustosAgricolasDTO filtro)
        {
            var lavouras = Db.GetTable<Lavoura>().Where(l => l.IdAnoAgricola == filtro.IdAnoAgricola && l.IdCultura == filtro.IdCultura && filtro.IdsCentrosDeCustos.Contains(l.IdCentroDeCusto));
            custosAgricolas.Area = lavouras.Sum(l => (decimal?)l.Area) ?? 0;
            if (filtro.CriterioDeCalculoDaProducao != null && filtro.CriterioDeCalculoDaProducao.ToUpper().Contains("ESTIMAD"))
            {
                custosAgricolas.Producao = lavouras.Sum(l => (decimal?)(l.Area * l.Produtividade)) ?? 0;
            }
            else
            {
                var idsLavouras = lavouras.Select(l => (int?)l.Id).ToList();
                custosAgricolas.Producao = Db.GetTable<Romaneio>().Where(r => idsLavouras.Contains(r.IdLavoura)).Sum(r => (decimal?)r.PesoLiquidoFinalDestino) ?? 0;
            }
        }

        /// <summary>
        /// Sums, per account, the entries of the season posted to the chosen cost centres, leaving
        /// out forecasts and the capitalization entries (loaded apart by carregaAtivacao), and
        /// stores the amount in ValorTotal with the sign of the account's nature.
        /// </summary>
        private void carregaMovimentacao(CustosAgricolasBO custosAgricolas, FiltroDeCustosAgricolasDTO filtro)
        {
            var movimentos = (from p in Db.GetTable<ViewPartidaContabil>()
                              where p.LancamentoIdAnoAgricola == filtro.IdAnoAgricola
                                 && p.PartidaIdCentroDeCusto != null
                                 && filtro.IdsCentrosDeCustos.Contains(p.PartidaIdCentroDeCusto.Value)
                                 && !p.LancamentoIsPrevisao
                                 && p.LancamentoOrigem != "Ativação de custos"
                              group p by p.PartidaIdContaContabil into g
                              select new
                              {
                                  IdContaContabil = g.Key,
                                  ValorDebitos = g.Sum(p => p.PartidaNatureza == "DEBITO" ? p.PartidaValor : 0),
                                  ValorCreditos = g.Sum(p => p.PartidaNatureza == "CREDITO" ? p.PartidaValor : 0)
                              }).ToDictionary(m => m.IdContaContabil);
            foreach (var detail in custosAgricolas.Detalhes)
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
