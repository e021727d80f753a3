/*
 * Returns a deferred query of purchase-order items for the purchase history. It is filtered by
 * period, allowed companies, order situation and optional supplier and stock-item lists, and
 * carries the unit abbreviation when the item has a unit.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class HistoricoDeComprasBuilder
    {
        /// <summary>
        /// Items of the purchase orders drawn up in the period (both days inclusive) by the
        /// permitted companies, cancelled orders left out, restricted to the chosen suppliers and
        /// stock items when any are chosen; newest first.
        /// </summary>
        private IQueryable<HistoricoDeComprasDTO.Item> recuperaItens(FiltroDoHistoricoDeComprasDTO filtro, List<int> idsDasEmpresasPermitidas)
        {
            var dataInicial = filtro.DataInicial.Date;
            // The end is moved to the next midnight and compared with <, so every time on the last
            // day is included; an end of 15:30 still covers that whole day.
            var dataFinal = filtro.DataFinal.Date.AddDays(1);
            var cancelada = (int)Domain.enumeration.SituacaoDeOrdemDeCompra.CANCELADA;
            // An empty list switches the filter off, and the Contem flags decide whether the
            // chosen ids apply at all.
            var idsFornecedores = filtro.ContemFornecedores ? filtro.IdsFornecedores : new List<int>();
            var idsItens = filtro.ContemItensDeEstoque ? filtro.IdsItensDeEstoque : new List<int>();

            // When stock items are chosen, items with no IdItemDeEstoque are excluded. A missing
            // unit leaves Unidade null instead of dropping the row.
            return from item in Db.GetTable<ItemDeOrdemDeCompra>()
                   join ordem in Db.GetTable<OrdemDeCompra>() on item.IdOrdem equals ordem.Id
                   join fornecedor in Db.GetTable<ClienteFornecedorEntity>() on ordem.IdFornecedor equals fornecedor.Id
                   join u in Db.GetTable<UnidadeDeMedida>() on item.IdUnidadeDeMedida equals u.Id into unidades
                   from unidade in unidades.DefaultIfEmpty()
                   where idsDasEmpresasPermitidas.Contains(ordem.IdEmpresa)
                      && ordem.Situacao != cancelada
                      && ordem.DataDeElaboracao >= dataInicial
                      && ordem.DataDeElaboracao < dataFinal
                      && (idsFornecedores.Count == 0 || idsFornecedores.Contains(ordem.IdFornecedor))
                      && (idsItens.Count == 0 || (item.IdItemDeEstoque != null && idsItens.Contains(item.IdItemDeEstoque.Value)))
                   orderby ordem.DataDeElaboracao descending, ordem.Id descending
                   select new HistoricoDeComprasDTO.Item
                   {
                       IdOrdem = ordem.Id,
                       Data = ordem.DataDeElaboracao,
                       NomeDoFornecedor = fornecedor.Nome,
                       Descricao = item.NomeDoItem,
                       Unidade = unidade == null ? null : unidade.Abreviatura,
                       Quantidade = item.Quantidade,
                       PrecoUnitario = item.PrecoUnitario
                   };
        }
    }
}
