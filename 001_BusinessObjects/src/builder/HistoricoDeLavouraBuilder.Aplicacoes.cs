/*
 * Reads the input applications of one Lavoura and turns each into a history detail row, priced by
 * the stock movements the application produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class HistoricoDeLavouraBuilder
    {
        /// <summary>
        /// One row per input applied to the field through an application sheet, with the cost of
        /// the stock withdrawal the application made; the cost per area unit uses the field's
        /// area. Origem is "Ficha" and IdOrigem the sheet, which geraDocumentos matches on.
        /// </summary>
        private List<HistoricoDeLavoura.Detalhe> carregaAplicacoesDeInsumos(int idLavoura, decimal area)
        {
            // Rows come by application date and then id. Valor sums the stock movements whose
            // origin is AplicacaoDeInsumos and whose IdOrigem is the application. The cast to
            // decimal? makes an application without movements give null, which becomes 0.
            var aplicacoes = (from aplicacao in Db.GetTable<AplicacaoDeInsumo>()
                              join ficha in Db.GetTable<FichaDeAplicacaoDeInsumosEntity>() on aplicacao.IdFicha equals ficha.Id
                              join item in Db.GetTable<ItemDeEstoque>() on aplicacao.IdItemDeEstoque equals item.Id
                              join u in Db.GetTable<UnidadeDeMedida>() on item.IdUnidade equals u.Id into unidades
                              from unidade in unidades.DefaultIfEmpty()
                              where aplicacao.IdLavoura == idLavoura
                              orderby ficha.DataDaAplicacao, aplicacao.Id
                              select new
                              {
                                  aplicacao.Id,
                                  aplicacao.IdFicha,
                                  aplicacao.IdItemDeEstoque,
                                  ficha.DataDaAplicacao,
                                  NomeDoItem = item.Nome,
                                  Unidade = unidade == null ? null : unidade.Abreviatura,
                                  aplicacao.Dose,
                                  aplicacao.Area,
                                  aplicacao.QuantidadeTotal,
                                  Valor = Db.GetTable<MovimentoDeEstoque>()
                                            .Where(m => m.Origem == "AplicacaoDeInsumos" && m.IdOrigem == aplicacao.Id)
                                            .Sum(m => (decimal?)m.Valor) ?? 0
                              }).ToList();

            // ValorUnitario divides Valor by the applied quantity to 4 places and is null when the
            // quantity is 0. ValorPorUnidadeDeArea divides by the area passed in, not the
            // application's own Area, to 2 places, and is 0 when that area is 0. For example,
            // Valor 1000, quantity 40 and area 12.5 give 25.0000 and 80.00. Several applications
            // on one sheet share the same IdOrigem.
            return aplicacoes.Select(a => new HistoricoDeLavoura.Detalhe
            {
                Data = a.DataDaAplicacao,
                DataDaOperacao = a.DataDaAplicacao,
                Descricao = a.NomeDoItem,
                Unidade = a.Unidade,
                Dose = a.Dose,
                Quantidade = a.QuantidadeTotal,
                Area = a.Area,
                ValorUnitario = a.QuantidadeTotal == 0 ? (decimal?)null : Math.Round(a.Valor / a.QuantidadeTotal, 4),
                ValorTotal = a.Valor,
                ValorPorUnidadeDeArea = area == 0 ? 0 : Math.Round(a.Valor / area, 2),
                Origem = "Ficha",
                IdOrigem = a.IdFicha,
                IdItemDeEstoque = a.IdItemDeEstoque
            }).ToList();
        }
    }
}
