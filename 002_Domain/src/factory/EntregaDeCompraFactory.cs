/*
 * Turns note items that point to a purchase-order item into delivery entities, converting the note
 * quantity into the order's unit of measure and deriving a unit price. The two overloads apply
 * identical rules to different note types, so a change to one must be repeated in the other. Units
 * are indexed by Id, and an item is skipped without error when its order item, its unit or the
 * order unit is missing. An item is also skipped when either unit is absent from the supplied
 * list, or when the order unit is null or has Multiplo zero. The result holds one delivery per
 * accepted item, in note order.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.entity;
using Domain.dto;
using System.Linq;

namespace Domain.factory
{
    public class EntregaDeCompraFactory
    {
        public List<EntregaDeCompra> Cria(NotaFiscalDeFornecedorBO nota, IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            var entregas = new List<EntregaDeCompra>();
            // Two units with the same Id make ToDictionary throw ArgumentException.
            var unidades = unidadesDeMedida.ToDictionary(u => u.Id);

            foreach (var item in nota.Itens)
                if (item.IdItemDeOrdemDeCompra != null &&
                    item.IdUnidade != null && item.IdUnidadeDeMedidaDaOrdemDeCompra != null)
                {
                    // An item whose unit is not in the supplied list is dropped rather than
                    // failing the whole note.
                    if (unidades.ContainsKey(item.IdUnidade.Value))
                    {
                        var unidadeDestino = unidades[item.IdUnidade.Value];

                        if (unidades.ContainsKey(item.IdUnidadeDeMedidaDaOrdemDeCompra.Value)) {
                            var unidadeOrigem = unidades[item.IdUnidadeDeMedidaDaOrdemDeCompra.Value];

                            // Units with Multiplo 0 are excluded before the conversion is
                            // attempted.
                            if (unidadeOrigem != null && unidadeOrigem.Multiplo != 0)
                            {
                                // The item converts its quantity using its own unit as the
                                // destination and the order unit as the origin.
                                var quantidade = item.CalculaQuantidadeEquivalente(unidadeDestino, unidadeOrigem);
                                var entrega = new EntregaDeCompra();
                                entrega.IdItemDeNotaFiscalDeFornecedor = item.Id;
                                entrega.IdItemDeOrdemDeCompra = item.IdItemDeOrdemDeCompra.Value;
                                // The price is the net final value per converted unit, rounded to
                                // 4 places with decimal's default to-even rounding. For example,
                                // 100 over 3 units gives 33.3333. A zero quantity uses the whole
                                // value as the price instead of dividing.
                                entrega.PrecoUnitario = quantidade == 0 ? item.ValorFinalLiquido :
                                    Math.Round(item.ValorFinalLiquido / quantidade, 4);
                                entrega.Quantidade = quantidade;
                                entregas.Add(entrega);
                            }
                        }
                    }
                }

            return entregas;
        }

        /// <summary>
        /// This overload uses the same filtering, conversion and pricing as the supplier-note
        /// overload.
        /// </summary>
        public List<EntregaDeCompra> Cria(NotaFiscalDeCompraBO nota, IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            var entregas = new List<EntregaDeCompra>();
            var unidades = unidadesDeMedida.ToDictionary(u => u.Id);

            foreach (var item in nota.Itens)
                if (item.IdItemDeOrdemDeCompra != null &&
                    item.IdUnidade != null && item.IdUnidadeDeMedidaDaOrdemDeCompra != null)
                {
                    if (unidades.ContainsKey(item.IdUnidade.Value))
                    {
                        var unidadeDestino = unidades[item.IdUnidade.Value];

                        if (unidades.ContainsKey(item.IdUnidadeDeMedidaDaOrdemDeCompra.Value))
                        {
                            var unidadeOrigem = unidades[item.IdUnidadeDeMedidaDaOrdemDeCompra.Value];

                            if (unidadeOrigem != null && unidadeOrigem.Multiplo != 0)
                            {
                                var quantidade = item.CalculaQuantidadeEquivalente(unidadeDestino, unidadeOrigem);
                                var entrega = new EntregaDeCompra();
                                entrega.IdItemDeNotaFiscalDeFornecedor = item.Id;
                                entrega.IdItemDeOrdemDeCompra = item.IdItemDeOrdemDeCompra.Value;
                                // The zero-quantity branch keeps the full net value as the price,
                                // as in the overload above.
                                entrega.PrecoUnitario = quantidade == 0 ? item.ValorFinalLiquido :
                                    Math.Round(item.ValorFinalLiquido / quantidade, 4);
                                entrega.Quantidade = quantidade;
                                entregas.Add(entrega);
                            }
                        }
                    }
                }

            return entregas;
        }
    }
}
