/*
 * Computes feed ingredient consumption per batch and order. One database query joins each produced
 * batch with its destinations, their order items and orders, and the batch's ingredients. The rows
 * are then mapped in memory, where each ingredient quantity is prorated to the share of the batch
 * destined to the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public class ConsumoDeIngredientesDeRacoesBuilder : BuilderBase
    {
        /// <summary>
        /// For each batch produced in the period (both days inclusive), each order it was destined
        /// to and each ingredient it used: the ingredient quantity in proportion to the part of
        /// the batch destined to that order. Ordered by production date, batch and order.
        /// </summary>
        public List<ConsumoDeIngredienteDeRacaoDTO> ListaConsumo(DateTime dataInicial, DateTime dataFinal)
        {
            // The period is half-open, from the start of the first day to the start of the day
            // after the last. With the 1st to the 31st, a batch produced at 23:00 on the 31st is
            // included.
            var inicio = dataInicial.Date;
            var fim = dataFinal.Date.AddDays(1);
            // The two joins on the batch multiply rows: a batch with 2 destinations and 5
            // ingredients yields 10 rows.
            var linhas = (from batelada in Db.GetTable<BateladaDeRacao>()
                          join destino in Db.GetTable<DestinoDeBatelada>() on batelada.Id equals destino.IdBatelada
                          join item in Db.GetTable<ItemDePedidoDeRacao>() on destino.IdItemDePedido equals item.Id
                          join pedido in Db.GetTable<PedidoDeRacao>() on item.IdPedidoDeRacao equals pedido.Id
                          join ingrediente in Db.GetTable<IngredienteDeBatelada>() on batelada.Id equals ingrediente.IdBatelada
                          where batelada.DataDeProducao >= inicio && batelada.DataDeProducao < fim
                          orderby batelada.DataDeProducao, batelada.NumeroDaBatelada, pedido.Id, ingrediente.IdProduto
                          select new
                          {
                              // IdProduto is the batch's own stock item; IdIngrediente is the
                              // ingredient's product.
                              batelada.DataDeProducao,
                              batelada.NumeroDaBatelada,
                              IdProduto = batelada.idItemDeEstoque,
                              NumeroDoPedido = pedido.Id,
                              DataDeEmissaoDoPedido = pedido.DataDeEmissao,
                              pedido.IdGranja,
                              IdIngrediente = ingrediente.IdProduto,
                              batelada.QuantidadeProduzida,
                              QuantidadeDestinada = destino.Quantidade,
                              QuantidadePedida = item.Quantidade,
                              QuantidadeDoIngrediente = ingrediente.Quantidade
                          }).ToList();

            // Prorating runs after ToList. With 500 of an ingredient, 300 destined and 1000
            // produced, the row gets 500 x 300 / 1000 = 150, rounded to 3 decimals. A batch with
            // zero produced gets 0 instead of dividing by zero.
            return linhas.Select(l => new ConsumoDeIngredienteDeRacaoDTO
            {
                DataDeProducao = l.DataDeProducao,
                NumeroDaBatelada = l.NumeroDaBatelada,
                IdProduto = l.IdProduto,
                NumeroDoPedido = l.NumeroDoPedido,
                DataDeEmissaoDoPedido = l.DataDeEmissaoDoPedido,
                IdGranja = l.IdGranja,
                IdIngrediente = l.IdIngrediente,
                QuantidadeProduzida = l.QuantidadeProduzida,
                QuantidadeDestinada = l.QuantidadeDestinada,
                QuantidadePedida = l.QuantidadePedida,
                QuantidadeDeIngredienteUtilizada = l.QuantidadeProduzida == 0 ? 0
                    : Math.Round(l.QuantidadeDoIngrediente * l.QuantidadeDestinada / l.QuantidadeProduzida, 3)
            }).ToList();
        }
    }
}
