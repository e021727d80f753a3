/*
 * Provides three deferred queries over supplier invoices, each built from QueryViewItem, a source
 * of item rows that already carry their invoice header columns. QueryItemDeNota keeps that flat
 * one-row-per-item shape. QueryNotaFiscalDeFornecedorProxy reads the invoice table directly and
 * keeps only invoices with at least one visible item. QueryItensProxy adds the names of stock
 * item, group, unit and company to each item. None of them runs here; callers add filters and
 * execute them.
 */
using System.Linq;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public partial class NotaFiscalDeFornecedorRepository
    {
        /// <summary>
        /// One row per item of the supplier invoices the user may see (QueryViewItem), carrying
        /// the header of its invoice; carregaNotas groups them back into invoices. An item with no
        /// purchase order has IdOrdemDeCompra 0.
        /// </summary>
        private IQueryable<ItemDeNota> QueryItemDeNota
        {
            get
            {
                // Every header field is repeated on each item row, so an invoice with three items
                // gives three rows sharing the same Id. SaldoAIxverenrComFinanceiro is the net
                // value minus NotaValorIxverendo, e.g. 1000 - 400 = 600. Contabilizada is the text
                // "Não" when the invoice has no accounting entry id and "Sim" otherwise.
                return from item in QueryViewItem
                       select new ItemDeNota
                       {
                           Id = item.NotaId,
                           IdEmpresa = item.NotaIdEmpresa.Value,
                           IdFornecedor = item.NotaIdFornecedor,
                           DataDeEmissao = item.NotaDataDeEmissao,
                           DataDeEntrada = item.NotaDataDeEntrada,
                           DataDeVencimento = item.NotaDataDeVencimento,
                           NumeroNotaFiscal = item.NotaNumeroNotaFiscal,
                           SerieNotaFiscal = item.NotaSerieNotaFiscal,
                           ValorBruto = item.NotaValorTotalDosProdutos,
                           ValorLiquido = item.NotaValorLiquido,
                           NomeDoFornecedor = item.NotaNomeDoFornecedor,
                           NomeFantasiaDoFornecedor = item.NotaNomeFantasiaDoFornecedor,
                           CnpjDoFornecedor = item.NotaCnpjDoFornecedor,
                           CpfDoFornecedor = item.NotaCpfDoFornecedor,
                           NomeDoLocalDeArmazenagem = item.ItemNomeDoLocalDeArmazenagem,
                           NomeDaUnidadeDeNegocio = item.NotaNomeDaUnidadeDeNegocio,
                           ValorIxverendo = item.NotaValorIxverendo,
                           SaldoAIxverenrComFinanceiro = item.NotaValorLiquido - item.NotaValorIxverendo,
                           Contabilizada = item.NotaIdLancamentoContabil == null ? "Não" : "Sim",
                           Tag1 = item.NotaTag1,
                           IdOrdemDeCompra = item.ItemIdOrdem ?? 0,
                           NumeroDoPedido = item.ItemNumeroDoPedido,
                           IdTipoDeEntrada = item.IdTipoDeEntrada
                       };
            }
        }

        /// <summary>
        /// Invoice headers (one row per invoice) of the invoices the user may see.
        /// </summary>
        private IQueryable<NotaFiscalDeFornecedorProxy> QueryNotaFiscalDeFornecedorProxy
        {
            get
            {
                // The visible-items query becomes a subquery of the where clause. An invoice
                // appears only when at least one of its items is visible, so an invoice with no
                // items never appears.
                var itensVisiveis = QueryViewItem;

                // The supplier is an inner join, so an invoice whose supplier row is missing is
                // dropped; company and business unit are left joins. Rows come ordered by entry
                // date and, within one date, by invoice number.
                return from nota in Db.GetTable<NotaFiscalDeFornecedor>()
                       where itensVisiveis.Any(i => i.NotaId == nota.Id)
                       join fornecedor in Db.GetTable<ClienteFornecedorEntity>() on nota.IdFornecedor equals fornecedor.Id
                       join empresa in Db.Empresas on nota.IdEmpresa equals (int?)empresa.Id into empresas
                       from empresa in empresas.DefaultIfEmpty()
                       join unidade in Db.GetTable<UnidadeDeNegocio>() on nota.IdUnidadeDeNegocio equals (int?)unidade.Id into unidades
                       from unidade in unidades.DefaultIfEmpty()
                       orderby nota.DataDeEntrada, nota.NumeroNotaFiscal
                       select new NotaFiscalDeFornecedorProxy
                       {
                           // A null company id becomes 0. The single document field takes Cnpj
                           // when the supplier is a legal entity (Juridica true) and Cpf
                           // otherwise; for example, a person supplier shows its Cpf.
                           Id = nota.Id,
                           IdEmpresa = nota.IdEmpresa ?? 0,
                           IdFornecedor = nota.IdFornecedor,
                           DataDeEmissao = nota.DataDeEmissao,
                           DataDeEntrada = nota.DataDeEntrada,
                           DataDeVencimento = nota.DataDeVencimento,
                           NumeroNotaFiscal = nota.NumeroNotaFiscal,
                           SerieNotaFiscal = nota.SerieNotaFiscal,
                           ValorBruto = nota.ValorTotalDosProdutos,
                           ValorLiquido = nota.ValorLiquido,
                           NomeDoFornecedor = fornecedor.Nome,
                           NomeFantasiaDoFornecedor = fornecedor.NomeFantasia,
                           CnpjCpfDoFornecedor = fornecedor.Juridica ? fornecedor.Cnpj : fornecedor.Cpf,
                           NomeDaUnidadeDeNegocio = unidade == null ? null : unidade.Nome,
                           Tag1 = nota.Tag1,
                           IdTipoDeEntrada = nota.IdTipoDeEntrada,
                           NomeDaEmpresa = empresa == null ? null : empresa.Nome
                       };
            }
        }

        /// <summary>
        /// Items of the invoices the user may see, with their invoice, supplier, item, group, unit,
        /// location, business unit and asset. The debit account and cost centre come from the
        /// invoice's accounting entry and are filled by the caller.
        /// </summary>
        private IQueryable<ItemDeNotaFiscalDeFornecedorProxy> QueryItensProxy
        {
            get
            {
                // All joins here are left joins. An item with no stock item also finds no group,
                // because the group join keys on the stock item, and its stock, group and unit
                // names come out null. The company name is looked up from the invoice's company id
                // carried on the item row.
                return from item in QueryViewItem
                       join itemDeEstoque in Db.GetTable<ItemDeEstoque>() on item.ItemIdItem equals (int?)itemDeEstoque.Id into itensDeEstoque
                       from itemDeEstoque in itensDeEstoque.DefaultIfEmpty()
                       join grupo in Db.GetTable<GrupoDeEstoque>() on itemDeEstoque.IdGrupo equals grupo.Id into grupos
                       from grupo in grupos.DefaultIfEmpty()
                       join unidadeDeMedida in Db.GetTable<UnidadeDeMedida>() on item.ItemIdUnidade equals (int?)unidadeDeMedida.Id into unidadesDeMedida
                       from unidadeDeMedida in unidadesDeMedida.DefaultIfEmpty()
                       join empresa in Db.Empresas on item.NotaIdEmpresa equals (int?)empresa.Id into empresas
                       from empresa in empresas.DefaultIfEmpty()
                       select new ItemDeNotaFiscalDeFornecedorProxy
                       {
                           // Unlike QueryItemDeNota, IdOrdemDeCompra stays nullable here, so an
                           // item without a purchase order carries null rather than 0. ValorBruto
                           // is the item's own value, not the invoice total. The location and
                           // business unit names come straight from the view, not from joins.
                           IdItem = item.ItemId,
                           IdNota = item.NotaId,
                           IdFornecedor = item.NotaIdFornecedor,
                           IdEmpresa = item.NotaIdEmpresa ?? 0,
                           IdItemDeEstoque = item.ItemIdItem,
                           IdUnidadeDeMedida = item.ItemIdUnidade,
                           IdLocalDeArmazenagem = item.ItemIdLocalDeArmazenagem,
                           IdUnidadeDeNegocio = item.NotaIdUnidadeDeNegocio,
                           IdItemDeImobilizado = item.ItemIdItemDeImobilizado,
                           DataDeEmissao = item.NotaDataDeEmissao,
                           DataDeEntrada = item.NotaDataDeEntrada,
                           NumeroNotaFiscal = item.NotaNumeroNotaFiscal,
                           Destino = item.ItemDestino,
                           Especificacoes = item.ItemEspecificacoes,
                           IdOrdemDeCompra = item.ItemIdOrdem,
                           Quantidade = item.ItemQuantidade,
                           ValorUnitario = item.ItemValorUnitario,
                           ValorBruto = item.ItemValor,
                           ValorAcrescimosEDescontos = item.ItemValorAcrescimosEDescontos,
                           ValorRateioFrete = item.ItemValorRateioFrete,
                           ValorFinalLiquido = item.ItemValorFinalLiquido,
                           NaturezaDaOperacao = item.NotaNaturezaDaOperacao,
                           NomeDaEmpresa = empresa == null ? null : empresa.Nome,
                           NomeDoFornecedor = item.NotaNomeDoFornecedor,
                           NomeDoItemDeEstoque = itemDeEstoque == null ? null : itemDeEstoque.Nome,
                           NomeDoGrupoDeEstoque = grupo == null ? null : grupo.Nome,
                           AbreviaturaDaUnidadeDeMedida = unidadeDeMedida == null ? null : unidadeDeMedida.Abreviatura,
                           NomeDoLocalDeArmazenagem = item.ItemNomeDoLocalDeArmazenagem,
                           NomeDaUnidadeDeNegocio = item.NotaNomeDaUnidadeDeNegocio,
                           CodigoDeFrota = item.ItemCodigoDeFrota,
                           DescricaoDoImobilizado = item.ItemDescricaoDoItemDeImobilizado
                       };
            }
        }
    }
}
