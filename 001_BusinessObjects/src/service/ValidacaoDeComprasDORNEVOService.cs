/*
 * Checks the unit prices of a purchase invoice against the purchase order items its items are tied
 * to. Both public overloads project the invoice items into ItemAValidar and hand them to valida.
 * valida reads the tolerance parameter, loads the referenced order items in one query through the
 * current WorkingUnit data context, and collects every failure before throwing once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.service
{
    /// <summary>
    /// Purchase check of the DORNEVO customization: every invoice item tied to a purchase order
    /// item must keep the order's unit price within the tolerance set in
    /// DORNEVO_TOLERANCIA_DIFERENCAS_VALORES_COMPRAS. Throws one message listing every item
    /// outside it.
    /// </summary>
    public class ValidacaoDeComprasDORNEVOService
    {
        public void Valida(NotaFiscalDeFornecedorBO nota)
        {
            // The projection is lazy; valida runs it once, through ToList.
            valida(nota.Itens.Select(i => new ItemAValidar { IdItemDeOrdemDeCompra = i.IdItemDeOrdemDeCompra, ValorUnitario = i.ValorUnitario }));
        }

        public void Valida(NotaFiscalDeCompraBO nota)
        {
            valida(nota.Itens.Select(i => new ItemAValidar { IdItemDeOrdemDeCompra = i.IdItemDeOrdemDeCompra, ValorUnitario = i.ValorUnitario }));
        }

        private class ItemAValidar
        {
            public int? IdItemDeOrdemDeCompra { get; set; }
            public decimal ValorUnitario { get; set; }
        }

        private void valida(IEnumerable<ItemAValidar> itens)
        {
            // Items with no order item are not checked. When none is tied to an order, the method
            // returns before reading the parameter or touching the database.
            var itensVinculados = itens.Where(i => i.IdItemDeOrdemDeCompra.HasValue).ToList();
            if (!itensVinculados.Any())
                return;

            var tolerancia = new ParametroDeSistemaRepository().ValorDeParametroAsDecimal(ParametroDeSistema.DORNEVO_TOLERANCIA_DIFERENCAS_VALORES_COMPRAS);

            // Distinct keeps the id list short when several invoice items share one order item;
            // the dictionary then serves each of them.
            var ids = itensVinculados.Select(i => i.IdItemDeOrdemDeCompra.Value).Distinct().ToList();
            var itensDeOrdem = WorkingUnit.GetDb().GetTable<ItemDeOrdemDeCompra>().Where(i => ids.Contains(i.Id)).ToDictionary(i => i.Id);

            var msg = new StringBuilder();
            foreach (var item in itensVinculados)
            {
                // An id with no order row adds a line that does not name the item, and that item's
                // price is not compared.
                if (!itensDeOrdem.ContainsKey(item.IdItemDeOrdemDeCompra.Value))
                {
                    msg.AppendLine("Item de ordem de compra não encontrado!");
                    continue;
                }

                var itemDeOrdem = itensDeOrdem[item.IdItemDeOrdemDeCompra.Value];
                // The tolerance is an absolute amount per unit, not a percentage. With order price
                // 10.00 and tolerance 0.25, an invoice price of 10.30 (difference 0.30) fails,
                // while 10.25 (difference exactly 0.25) passes.
                if (Math.Abs(item.ValorUnitario - itemDeOrdem.PrecoUnitario) > tolerancia)
                    msg.AppendLine(string.Format("O valor unitário de {0} ({1:N2}) difere do valor da ordem de compra ({2:N2}) além da tolerância de {3:N2}!",
                        itemDeOrdem.NomeDoItem, item.ValorUnitario, itemDeOrdem.PrecoUnitario, tolerancia));
            }

            if (msg.Length > 0)
                throw new Exception(msg.ToString());
        }
    }
}
