/*
 * Builds the purchase order queries. The first two queries list the orders drawn up in a period,
 * plus a destination row for each of their items. The last two list items of orders that have a
 * client and are not yet fully covered by supplier invoice items. recuperaOrdens and
 * recuperaDestinacoes use the same whole-day date filter, so their rows match up by IdOrdem. The
 * two public lists both start from queryItensJMK, which works out each item's invoiced value in
 * SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class OrdemDeCompraRepository
    {
        /// <summary>
        /// The purchase orders drawn up in the period (both days inclusive), by date, with their
        /// company, supplier, currency, crop, the exchange situation of their foreign-currency
        /// document (1, "Em aberto", when there is none) and what has been paid on the payables
        /// they generated (origin "OrdemDeCompra"). Destinations and requisitions are filled
        /// apart.
        /// </summary>
        private IQueryable<OrdensDeComprasDTO.Ordem> recuperaOrdens(DateTime dataInicial, DateTime dataFinal)
        {
            // Each "into … DefaultIfEmpty()" is a left join, so an order still appears when its
            // company, supplier, currency or crop is absent, and that name comes out null. Both
            // bounds compare only the date part, so the range covers whole days. For example, with
            // dataFinal set to 10/03 at 08:00, an order drawn up on 10/03 at 18:00 is still
            // included.
            return from ordem in Db.GetTable<OrdemDeCompra>()
                   where ordem.DataDeElaboracao.Date >= dataInicial.Date && ordem.DataDeElaboracao.Date <= dataFinal.Date
                   join empresa in Db.Empresas on ordem.IdEmpresa equals empresa.Id into empresas
                   from empresa in empresas.DefaultIfEmpty()
                   join fornecedor in Db.GetTable<ClienteFornecedorEntity>() on ordem.IdFornecedor equals fornecedor.Id into fornecedores
                   from fornecedor in fornecedores.DefaultIfEmpty()
                   join moeda in Db.GetTable<MoedaEntity>() on ordem.IdMoeda equals moeda.Id into moedas
                   from moeda in moedas.DefaultIfEmpty()
                   join cultura in Db.GetTable<Cultura>() on ordem.IdCultura equals (int?)cultura.Id into culturas
                   from cultura in culturas.DefaultIfEmpty()
                   orderby ordem.DataDeElaboracao, ordem.Id
                   select new OrdensDeComprasDTO.Ordem
                   {
                       // IdSituacaoDoCambio takes the first matching document's situation. The
                       // int? cast makes "no document" come out as null, which ?? turns into 1.
                       // ValorPago is summed as decimal? because an order with no payables gets
                       // NULL from the SQL SUM, and ?? then gives 0.
                       Id = ordem.Id,
                       DataDeElaboracao = ordem.DataDeElaboracao,
                       NumeroDoPedido = ordem.NumeroDoPedido,
                       Situacao = ordem.Situacao,
                       QuantidadeDeItens = ordem.QuantidadeDeItens,
                       IdMoeda = ordem.IdMoeda,
                       IdSituacaoDoCambio = Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>()
                           .Where(d => d.TipoDeDocumento == "Ordem de Compra" && d.IdDocumento == ordem.Id)
                           .Select(d => (int?)d.IdSituacaoDoCambio).FirstOrDefault() ?? 1,
                       Total = ordem.Total,
                       ValorBruto = ordem.ValorBruto,
                       ValorAtualEmMoedaCorrente = ordem.ValorAtualEmMoedaCorrente,
                       ValorPago = Db.ContasAPagar.Where(c => c.Origem == "OrdemDeCompra" && c.IdOrigem == ordem.Id).Sum(c => (decimal?)c.ValorPago) ?? 0,
                       PagaAsString = ordem.Paga ? "Sim" : "Não",
                       NomeDaEmpresa = empresa == null ? null : empresa.Nome,
                       NomeDoFornecedor = fornecedor == null ? null : fornecedor.Nome,
                       NomeDaMoeda = moeda == null ? null : moeda.Nome,
                       Titulo = ordem.Titulo,
                       EnderecoDeEntrega = ordem.EnderecoDeEntrega,
                       NomeDaCultura = cultura == null ? null : cultura.Nome
                   };
        }

        /// <summary>
        /// For each item of the orders of the period, the fleet code of the asset it is for and
        /// the purchase requisition it came from.
        /// </summary>
        private IQueryable<Destinacao> recuperaDestinacoes(DateTime dataInicial, DateTime dataFinal)
        {
            // The inner join to the order applies the same period filter as recuperaOrdens, so
            // only items of those orders appear. No ordering is applied here.
            return from item in Db.GetTable<ItemDeOrdemDeCompra>()
                   join ordem in Db.GetTable<OrdemDeCompra>() on item.IdOrdem equals ordem.Id
                   where ordem.DataDeElaboracao.Date >= dataInicial.Date && ordem.DataDeElaboracao.Date <= dataFinal.Date
                   join imobilizado in Db.ItensDeImobilizado on item.IdItemDeImobilizado equals (int?)imobilizado.Id into imobilizados
                   from imobilizado in imobilizados.DefaultIfEmpty()
                   select new Destinacao
                   {
                       // An item with no asset gets a null fleet code and description.
                       // IdRequisicao is the first requisition item that points to this order
                       // item, or null when there is none.
                       IdOrdem = item.IdOrdem,
                       CodigoDeFrota = imobilizado == null ? null : imobilizado.CodigoDeFrota,
                       Descricao = imobilizado == null ? null : imobilizado.Descricao,
                       IdRequisicao = Db.GetTable<ItemDeRequisicaoDeCompra>().Where(r => r.IdItemDeOrdem == item.Id).Select(r => (int?)r.IdRequisicaoDeCompra).FirstOrDefault()
                   };
        }
        /// <summary>
        /// The items of the service-order purchase orders (orders with a client) of the suppliers
        /// found by the search whose gross value is not yet fully covered by supplier invoice
        /// items, by date.
        /// </summary>
        public List<OrdemDeCompraJMKDTO> ListaOrdensAVincular(string opcaoDeBusca, string argumentoBusca)
        {
            // The supplier ids found by the search. Every item below is limited to orders of these
            // suppliers.
            var idsFornecedores = extraiIdsFornecedores(opcaoDeBusca, argumentoBusca);

            // The filter runs in SQL before ToList. For example, an item with gross 500 and
            // invoiced 300 stays, while one with 500 invoiced (or more) is dropped.
            return queryItensJMK(idsFornecedores).Where(i => i.ValorBruto > i.ValorFaturado).ToList();
        }

        /// <summary>
        /// The items of the service-order purchase orders of the suppliers found by the search
        /// whose non-reimbursable expense is not yet fully covered by supplier invoice items.
        /// </summary>
        public List<OrdemDeCompraJMKDTO> ListaOrdensAVincularDespesasNaoReembolsaveis(string opcaoDeBusca, string argumentoBusca)
        {
            // The same supplier search as ListaOrdensAVincular.
            var idsFornecedores = extraiIdsFornecedores(opcaoDeBusca, argumentoBusca);

            // This grouping is only a query at this point. For each order item, it sums
            // ValorNaoReembolsavel over every invoice item linked to it. It runs later, restricted
            // to the ids found.
            var naoReembolsavelVinculado = from itemDeNota in Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>()
                                           where itemDeNota.IdItemDeOrdemDeCompra != null
                                           group itemDeNota by itemDeNota.IdItemDeOrdemDeCompra.Value into g
                                           select new { IdItem = g.Key, Valor = g.Sum(i => i.ValorNaoReembolsavel) };

            // The items are loaded first, so that their ids can be passed as a list to the grouped
            // query.
            var itens = queryItensJMK(idsFornecedores).Where(i => i.ValorNaoReembolsavel > 0).ToList();
            var ids = itens.Select(i => i.IdItemDeOrdem).ToList();
            // Contains on the list becomes an SQL IN. Each group key is a distinct order item, so
            // ToDictionary sees no duplicate keys.
            var vinculados = naoReembolsavelVinculado.Where(v => ids.Contains(v.IdItem)).ToDictionary(v => v.IdItem, v => v.Valor);

            // An item with no linked invoice items is compared against 0. For example, with 200
            // non-reimbursable: if 150 is linked the item stays, and if 200 is linked it is
            // dropped.
            return itens.Where(i => i.ValorNaoReembolsavel > (vinculados.ContainsKey(i.IdItemDeOrdem) ? vinculados[i.IdItemDeOrdem] : 0)).ToList();
        }

        private IQueryable<OrdemDeCompraJMKDTO> queryItensJMK(List<int> idsFornecedores)
        {
            // Only orders whose IdCliente is set count as service orders here. Rows are ordered by
            // order date, then order, then item.
            return from item in Db.GetTable<ItemDeOrdemDeCompra>()
                   join ordem in Db.GetTable<OrdemDeCompra>() on item.IdOrdem equals ordem.Id
                   where idsFornecedores.Contains(ordem.IdFornecedor) && ordem.IdCliente != null
                   orderby ordem.DataDeElaboracao, ordem.Id, item.Id
                   select new OrdemDeCompraJMKDTO
                   {
                       // ValorFaturado sums Valor over the invoice items linked to this order
                       // item. The decimal? cast and ?? make an item with no invoice items read 0.
                       IdItemDeOrdem = item.Id,
                       IdOrdem = ordem.Id,
                       IdFornecedor = ordem.IdFornecedor,
                       IdItemDeEstoque = item.IdItemDeEstoque,
                       NumeroDaOS = ordem.NumeroDoPedido,
                       DataDeElaboracao = ordem.DataDeElaboracao,
                       ValorBruto = item.ValorBruto,
                       ValorDosDescontos = item.ValorRateioDesconto,
                       ValorLiquido = item.ValorDaCompra,
                       ValorFaturado = Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>().Where(i => i.IdItemDeOrdemDeCompra == item.Id).Sum(i => (decimal?)i.Valor) ?? 0,
                       IdCliente = ordem.IdCliente,
                       ValorNaoReembolsavel = item.ValorNaoReembolsavel,
                       Situacao = ordem.Situacao
                   };
        }
    }
}
