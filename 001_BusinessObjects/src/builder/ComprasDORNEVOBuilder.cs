/*
 * Builds one purchase row per purchase order that has stock items of the parts or services type
 * configured in two system parameters. A single query joins order items to their orders and
 * suppliers. Grouping then happens in memory by order id. Each group is split into parts and
 * services lines: the gross values are summed per kind, and the rebate is chosen by the supplier's
 * rebate posting mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.repository;
using Domain.constants;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Purchases made for DORNEVO service orders: purchase orders whose items are the parts and
    /// services stock items of the DORNEVO parameters.
    /// </summary>
    public class ComprasDORNEVOBuilder : BuilderBase
    {
        public ComprasDORNEVOBuilder()
        {
        }

        /// <summary>
        /// One row per purchase order drawn up in the period (both days inclusive) with parts or
        /// services items, with its service order number (NumeroDoPedido), quote number (the
        /// items' reference), gross parts and services values and the rebates on each: the item
        /// discounts when the supplier books rebates as discounts, the supplier's percentages on
        /// the gross values when it bills them, nothing otherwise.
        /// </summary>
        public List<CompraJMKDTO> ListaCompras(DateTime dataInicial, DateTime dataFinal)
        {
            // The two stock item ids come from system parameters. Every item filter and the
            // parts/services split compare against them, so a row counts as parts only when its id
            // equals idPecas.
            int idPecas = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS");
            int idServicos = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_SERVICOS");
            // The start and end are cut to midnight, and the end is moved to the next day so the
            // query's `<` still covers the whole last day. For example, a dataFinal of the 10th at
            // 15:30 gives a fim of the 11th at 00:00, so an order drawn up on the 10th at 23:59 is
            // included.
            var inicio = dataInicial.Date;
            var fim = dataFinal.Date.AddDays(1);

            // Each result row is one item, with its order and supplier columns repeated. The inner
            // joins drop items whose order or supplier row is not found. ToList runs the query
            // once, and the grouping below works on these rows in memory.
            var itens = (from item in Db.GetTable<ItemDeOrdemDeCompra>()
                         join ordem in Db.GetTable<OrdemDeCompra>() on item.IdOrdem equals ordem.Id
                         join fornecedor in Db.GetTable<ClienteFornecedorEntity>() on ordem.IdFornecedor equals fornecedor.Id
                         where ordem.DataDeElaboracao >= inicio && ordem.DataDeElaboracao < fim
                            && item.IdItemDeEstoque != null
                            && (item.IdItemDeEstoque == idPecas || item.IdItemDeEstoque == idServicos)
                         select new
                         {
                             ordem.Id,
                             ordem.DataDeElaboracao,
                             ordem.NumeroDoPedido,
                             ordem.Situacao,
                             ordem.IdFornecedor,
                             fornecedor.FormaDeLancamentoDosRebates,
                             fornecedor.PercentagemDeRebateMateriais,
                             fornecedor.PercentagemDeRebateServicos,
                             item.IdItemDeEstoque,
                             item.Referencia,
                             item.ValorBruto,
                             item.Desconto
                         }).ToList();

            // Each order id becomes one CompraJMKDTO. The final list is sorted by elaboration date
            // and then by order id, so orders on the same date keep a fixed order.
            return itens.GroupBy(i => i.Id)
                        .Select(grupo =>
                        {
                            // The order and supplier columns are copied onto every item row of the
                            // order, so the first row stands for all of them.
                            var primeiro = grupo.First();
                            var pecas = grupo.Where(i => i.IdItemDeEstoque == idPecas).ToList();
                            var servicos = grupo.Where(i => i.IdItemDeEstoque == idServicos).ToList();
                            var compra = new CompraJMKDTO();
                            compra.IdOrdemDeCompra = primeiro.Id;
                            compra.DataDeElaboracao = primeiro.DataDeElaboracao;
                            compra.NumeroDaOS = primeiro.NumeroDoPedido;
                            compra.Situacao = Domain.enumeration.DescriptionEnum.GetDescription((Domain.enumeration.SituacaoDeOrdemDeCompra)primeiro.Situacao);
                            // The quote number is the first non-empty item reference in the
                            // group's row order, or null when every reference is null or empty.
                            compra.NumeroDoOrcamento = grupo.Select(i => i.Referencia).FirstOrDefault(r => !string.IsNullOrEmpty(r));
                            compra.IdFornecedor = primeiro.IdFornecedor;
                            compra.FormaDeLancamentoDosRebates = primeiro.FormaDeLancamentoDosRebates;
                            // Sum over an empty list is 0. For example, an order with only
                            // services items gets a parts gross of 0, and a parts rebate of 0 in
                            // either rebate mode.
                            compra.ValorBrutoDosMateriais = pecas.Sum(i => i.ValorBruto);
                            compra.ValorBrutoDosServicos = servicos.Sum(i => i.ValorBruto);
                            // For any rebate mode other than Desconto or Faturamento, neither
                            // rebate field is assigned and both keep the DTO's initial value.
                            if (primeiro.FormaDeLancamentoDosRebates == FormasDeLancamentoDeRebates.Desconto)
                            {
                                compra.ValorRebateDosMateriais = pecas.Sum(i => i.Desconto);
                                compra.ValorRebateDosServicos = servicos.Sum(i => i.Desconto);
                            }
                            else if (primeiro.FormaDeLancamentoDosRebates == FormasDeLancamentoDeRebates.Faturamento)
                            {
                                // decimal.Round with two places uses banker's rounding. For
                                // example, a gross of 1234.56 at 2.5% gives 30.864, which rounds
                                // to 30.86, and an exact midpoint such as 0.125 goes to the even
                                // 0.12.
                                compra.ValorRebateDosMateriais = decimal.Round(compra.ValorBrutoDosMateriais * primeiro.PercentagemDeRebateMateriais / 100, 2);
                                compra.ValorRebateDosServicos = decimal.Round(compra.ValorBrutoDosServicos * primeiro.PercentagemDeRebateServicos / 100, 2);
                            }
                            return compra;
                        })
                        .OrderBy(c => c.DataDeElaboracao)
                        .ThenBy(c => c.IdOrdemDeCompra)
                        .ToList();
        }
    }
}
