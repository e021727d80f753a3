/*
 * Builds a maintenance summary report: maintenance rows for fixed assets dated inside an inclusive
 * date range are joined to their asset items, grouped by the asset and its descriptive fields, and
 * reduced to one row per group carrying the summed net value. The queries are composed lazily
 * against the context from WorkingUnit.GetDb and execute only at the final ToList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.view;
using BusinessObjects.dataContext;

namespace BusinessObjects.builder
{
    public class RelatorioSinteticoDeManutencaoBuilder
    {
        public List<ViewManutencaoDeAtivoFixo> MontaRelatorio(DateTime dataInicial, DateTime dataFinal)
        {
            var db = WorkingUnit.GetDb();

            // The inner join drops maintenance rows whose item id is null or matches no item; the
            // int? cast lets the nullable view id be compared with the item id. Both date bounds
            // are inclusive, so a dataFinal at midnight excludes later times that day.
            var manutencoesCompleta = (from manutencao in db.GetTable<ViewManutencaoDeAtivoFixo>()
                                       join item in db.ItensDeImobilizado on manutencao.IdItemDeImobilizado equals (int?)item.Id
                                       select new { manutencao, item }).Where(h => h.manutencao.Data >= dataInicial && h.manutencao.Data <= dataFinal);

            // Rows of one asset that differ in any key field land in separate groups. Example: two
            // in-range maintenances of 100 and 50 with identical fields yield one row with
            // ValorLiquido 150.
            var manutencoesAgrupadas = (from manutencao in manutencoesCompleta
                                        group manutencao.manutencao by new
                                        {
                                            manutencao.manutencao.IdItemDeImobilizado,
                                            manutencao.manutencao.Categoria,
                                            manutencao.manutencao.Descricao,
                                            manutencao.manutencao.CodigoDeFrota,
                                            manutencao.manutencao.AnoDeFabricacao,
                                            manutencao.manutencao.UnidadeDeNegocio,
                                            manutencao.manutencao.Fazenda
                                        }
                                            into grupo
                                            orderby grupo.Key.Categoria, grupo.Key.Descricao, grupo.Key.CodigoDeFrota, grupo.Key.AnoDeFabricacao, grupo.Key.UnidadeDeNegocio, grupo.Key.Fazenda
                                            select new ViewManutencaoDeAtivoFixo
                                            {
                                                IdItemDeImobilizado = grupo.Key.IdItemDeImobilizado,
                                                Categoria = grupo.Key.Categoria,
                                                Descricao = grupo.Key.Descricao,
                                                CodigoDeFrota = grupo.Key.CodigoDeFrota,
                                                AnoDeFabricacao = grupo.Key.AnoDeFabricacao,
                                                UnidadeDeNegocio = grupo.Key.UnidadeDeNegocio,
                                                Fazenda = grupo.Key.Fazenda,
                                                ValorLiquido = grupo.Sum(p => p.ValorLiquido)
                                            });
            // Runs the query; an empty range yields an empty list.
            return manutencoesAgrupadas.ToList();
        }
    }
}
