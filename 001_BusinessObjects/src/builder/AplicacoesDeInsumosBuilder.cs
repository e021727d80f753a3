/*
 * Lists the input applications of one crop year and season as proxies. A single LINQ to SQL query
 * joins each application to its sheet, field, crop, farm and plot, with an optional variety. The
 * same query sums the stock-movement value tied to each application. The rows are then mapped in
 * memory, where the unit cost is worked out.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.SqlClient;
using System.Linq;

using Domain.dto;
using Domain.proxy;
using Domain.selectable;
using Domain.bo;
using Domain.entity;

using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Input applications of the fields of a crop year and season.
    /// </summary>
    public class AplicacoesDeInsumosBuilder : BuilderBase
    {
        /// <summary>
        /// One row per input applied through an application sheet to a field of the crop year and
        /// season, with the field's crop, variety, farm and plot, and the cost of the stock
        /// withdrawal the application made (unit cost = cost / quantity). In date order.
        /// </summary>
        public List<AplicacaoDeInsumoProxy> ListaAplicacoes(int idAnoAgricola, string safra)
        {
            // The variety uses a left join, so fields with no variety still give rows, with a null
            // variety name. The other joins are inner, so an application drops out if any of its
            // linked rows is missing.
            var linhas = (from aplicacao in Db.GetTable<AplicacaoDeInsumo>()
                          join ficha in Db.GetTable<FichaDeAplicacaoDeInsumosEntity>() on aplicacao.IdFicha equals ficha.Id
                          join lavoura in Db.GetTable<Lavoura>() on aplicacao.IdLavoura equals lavoura.Id
                          join cultura in Db.GetTable<Cultura>() on lavoura.IdCultura equals cultura.Id
                          join fazenda in Db.GetTable<Fazenda>() on lavoura.IdFazenda equals fazenda.Id
                          join talhao in Db.GetTable<Talhao>() on lavoura.IdTalhao equals talhao.Id
                          join v in Db.GetTable<Variedade>() on lavoura.IdVariedade equals (int?)v.Id into variedades
                          from variedade in variedades.DefaultIfEmpty()
                          where lavoura.IdAnoAgricola == idAnoAgricola && lavoura.Safra == safra
                          orderby ficha.DataDaAplicacao, aplicacao.IdFicha, aplicacao.Id
                          select new
                          {
                              // Valor matches movements by origin text and the application's own
                              // id. Casting to decimal? lets an application with no movements sum
                              // to null, which becomes 0 here.
                              aplicacao.IdFicha,
                              aplicacao.IdLavoura,
                              aplicacao.IdItemDeEstoque,
                              ficha.DataDaAplicacao,
                              aplicacao.Area,
                              aplicacao.Dose,
                              aplicacao.QuantidadeTotal,
                              Valor = Db.GetTable<MovimentoDeEstoque>()
                                        .Where(m => m.Origem == "AplicacaoDeInsumos" && m.IdOrigem == aplicacao.Id)
                                        .Sum(m => (decimal?)m.Valor) ?? 0,
                              NomeDaCultura = cultura.Nome,
                              NomeDaVariedade = variedade == null ? null : variedade.Nome,
                              NomeDaFazenda = fazenda.Nome,
                              CodigoDoTalhao = talhao.Codigo,
                              NomeDoTalhao = talhao.Nome,
                              AreaDaLavoura = lavoura.Area,
                              lavoura.Situacao
                          }).ToList();

            // The division and labels are done in memory after ToList, not in SQL.
            return linhas.Select(l =>
            {
                // A zero quantity gives a cost of 0 instead of dividing by zero. For example,
                // 125.50 over 3 gives 41.8333, rounded to four places with Math.Round's default
                // to-even rule.
                var custoUnitario = l.QuantidadeTotal == 0 ? 0 : Math.Round(l.Valor / l.QuantidadeTotal, 4);
                // IdOrigem holds the sheet id, not the application id. Preco and CustoUnitario get
                // the same value.
                return new AplicacaoDeInsumoProxy
                {
                    Origem = "Ficha",
                    IdOrigem = l.IdFicha,
                    IdLavoura = l.IdLavoura,
                    IdItemDeEstoque = l.IdItemDeEstoque,
                    Data = l.DataDaAplicacao,
                    AreaDeAplicacao = l.Area,
                    Dose = l.Dose,
                    Quantidade = l.QuantidadeTotal,
                    Valor = l.Valor,
                    NomeDaCultura = l.NomeDaCultura,
                    NomeDaVariedade = l.NomeDaVariedade,
                    NomeDaFazenda = l.NomeDaFazenda,
                    CodigoDoTalhao = l.CodigoDoTalhao,
                    NomeDoTalhao = l.NomeDoTalhao,
                    AreaDaLavoura = l.AreaDaLavoura,
                    SituacaoDaLavoura = l.Situacao ? "ATIVA" : "INATIVA",
                    Preco = custoUnitario,
                    CustoUnitario = custoUnitario
                };
            }).ToList();
        }
    }
}
