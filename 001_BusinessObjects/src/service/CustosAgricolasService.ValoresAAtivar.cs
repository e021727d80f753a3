using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.service
{
	public partial class CustosAgricolasService
	{
		/// <summary>
		/// Per company and cost account, the debits less the credits of the crop year posted to the
		/// cost centres of the crop's fields of that year, leaving out forecasts and earlier
		/// capitalizations. Only the variable and fixed cost accounts of the budget are taken.
		/// </summary>
		List<ValorAAtivar> recuperaValoresAAtivar(int idAnoAgricola, int idCultura)
		{
			var idsCentrosDeCustos = Db.GetTable<Lavoura>()
				.Where(l => l.IdAnoAgricola == idAnoAgricola && l.IdCultura == idCultura)
				.Select(l => l.IdCentroDeCusto).Distinct().ToList();

			var valores = (from p in Db.GetTable<ViewPartidaContabil>()
						   where p.LancamentoIdAnoAgricola == idAnoAgricola
							  && p.PartidaIdCentroDeCusto != null
							  && idsCentrosDeCustos.Contains(p.PartidaIdCentroDeCusto.Value)
							  && !p.LancamentoIsPrevisao
							  && p.LancamentoOrigem != "Ativação de custos"
							  && (p.ContaGrupoDeOrcamentoAgricola == "CUSTOS VARIAVEIS" || p.ContaGrupoDeOrcamentoAgricola == "CUSTOS FIXOS")
						   group p by new { p.LancamentoIdEmpresa, p.PartidaIdContaContabil } into g
						   select new ValorAAtivar
						   {
							   IdEmpresa = g.Key.LancamentoIdEmpresa,
							   IdContaContabil = g.Key.PartidaIdContaContabil,
							   Valor = g.Sum(p => p.PartidaNatureza == "DEBITO" ? p.PartidaValor : -p.PartidaValor)
						   }).ToList();

			return valores.Where(v => v.Valor != 0).ToList();
		}
	}
}
