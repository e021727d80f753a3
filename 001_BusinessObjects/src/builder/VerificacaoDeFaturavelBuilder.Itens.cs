/*
 * Builds, without executing, the query of supplier invoice lines linked to one billable item whose
 * origin is a service order. The billable's origin id, converted to text, is matched against the
 * purchase order's NumeroDoPedido. From there the order's lines lead to the supplier invoice lines
 * that reference them, and then to their invoice and supplier.
 */
using System.Linq;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class VerificacaoDeFaturavelBuilder
    {
        /// <summary>
        /// The supplier invoice lines bought for the billable item (a service order whose number
        /// is the purchase order's NumeroDoPedido), with the invoice's supplier, files and
        /// justification counts, as the billing queue reads them.
        /// </summary>
        private IQueryable<ItemDeNota> recuperaItensDeNotasVinculadosAFaturavel(int idFaturavel)
        {
            // Inner joins drop billables without a matching order, order lines never invoiced, and
            // invoice lines lacking an invoice or supplier. The PDF, XML, RSE and
            // justification-count views are left joins, so a missing file or count still yields
            // the line. An invoice with several rows in one of these views repeats each line once
            // per row.
            return from f in Db.GetTable<FaturavelView>()
                   join ordem in Db.GetTable<OrdemDeCompra>() on f.IdOrigem.ToString() equals ordem.NumeroDoPedido
                   join itemDaOrdem in Db.GetTable<ItemDeOrdemDeCompra>() on ordem.Id equals itemDaOrdem.IdOrdem
                   join itemDaNota in Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>() on (int?)itemDaOrdem.Id equals itemDaNota.IdItemDeOrdemDeCompra
                   join nota in Db.GetTable<NotaFiscalDeFornecedor>() on itemDaNota.IdNota equals nota.Id
                   join fornecedor in Db.GetTable<ClienteFornecedorEntity>() on nota.IdFornecedor equals fornecedor.Id
                   join p in Db.GetTable<ViewPDFDeNFDeFornecedor>() on nota.Id equals p.IdNota into pdfs
                   from pdf in pdfs.DefaultIfEmpty()
                   join x in Db.GetTable<ViewXMLDeNFDeFornecedor>() on nota.Id equals x.IdNota into xmls
                   from xml in xmls.DefaultIfEmpty()
                   join r in Db.GetTable<ViewRSEDeNFDeFornecedor>() on nota.Id equals r.IdNota into rses
                   from rse in rses.DefaultIfEmpty()
                   join j in Db.GetTable<ViewContagemDeJustificativasPorNFDeFornecedor>() on nota.Id equals j.IdNota into contagens
                   from contagem in contagens.DefaultIfEmpty()
                   where f.Id == idFaturavel && f.Origem == "Ordem de serviço"
                   select new ItemDeNota
                   {
                       // A missing stock item id becomes 0 and missing justification counts become
                       // 0, while missing file ids stay null. ValorRetencoes is the invoice's
                       // total, so it repeats on each of that invoice's lines.
                       IdFaturavel = f.Id,
                       IdNota = nota.Id,
                       IdItemDeEstoque = itemDaNota.IdItem ?? 0,
                       NumeroDaNota = nota.NumeroNotaFiscal,
                       DataDeEntrada = nota.DataDeEntrada,
                       NomeDoFornecedor = fornecedor.Nome,
                       CnpjDoFornecedor = fornecedor.Cnpj,
                       Valor = itemDaNota.Valor,
                       ValorRetencoes = nota.ValorTotalDasRetencoes,
                       IdArquivoPdf = pdf == null ? (int?)null : pdf.IdArquivo,
                       IdArquivoXml = xml == null ? (int?)null : xml.IdArquivo,
                       IdArquivoRse = rse == null ? (int?)null : rse.IdArquivo,
                       JustificativasPdf = contagem == null ? 0 : contagem.NfPdf,
                       JustificativasXml = contagem == null ? 0 : contagem.NfXml,
                       JustificativasRse = contagem == null ? 0 : contagem.Rse
                   };
        }
    }
}
