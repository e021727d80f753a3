/*
 * Builds the queries behind the billing queue. recuperaFaturaveis composes the filtered list of
 * billable items. recuperaItensDeNotasFiscaisDeFornecedores uses that list's ids as a subquery to
 * fetch supplier invoice lines for service-order items, and recuperaJustificativas builds on those
 * lines to fetch invoice notes that have a reason. Each returns an IQueryable, so the chain stays
 * one composed query until a caller enumerates it. All three take the same filter, so their rows
 * line up by billable-item id.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.view;
using Domain.vo;

namespace BusinessObjects.builder
{
    public partial class FilaDeFaturamentoBuilder
    {
        /// <summary>
        /// Billable items of the chosen companies (and clients, when any are chosen) whose status
        /// is one of the statuses switched on in the filter, bound by the creation and due
        /// periods when these are given.
        /// </summary>
        private IQueryable<FilaDeFaturamentoDTO.Item> recuperaFaturaveis(FiltroDeFaturaveisDTO filtro)
        {
            // The status strings must match FaturavelView.Situacao exactly. With no flag set the
            // list stays empty, Contains matches nothing and the result is empty, not unfiltered.
            var situacoes = new List<string>();
            if (filtro.ConsiderarAguardandoEncaminhamento) situacoes.Add("Aguardando encaminhamento");
            if (filtro.ConsiderarAguardandoAutorizacao) situacoes.Add("Aguardando autorização");
            if (filtro.ConsiderarFaturamentoAutorizado) situacoes.Add("Faturamento autorizado");
            if (filtro.ConsiderarFaturado) situacoes.Add("Faturado");
            if (filtro.ConsiderarRecebidoPorAdiantamento) situacoes.Add("Recebido por adiantamento");
            if (filtro.ConsiderarCompensado) situacoes.Add("Compensado");
            if (filtro.ConsiderarCancelado) situacoes.Add("Cancelado");

            var query = Db.GetTable<FaturavelView>().Where(f => situacoes.Contains(f.Situacao));
            // A null company list means no company filter. An empty but non-null list is still
            // applied and, through Contains, matches no row.
            if (filtro.IdsEmpresas != null)
                query = query.Where(f => filtro.IdsEmpresas.Contains(f.IdEmpresa));
            // Clients are filtered only when at least one id is given; null and empty both mean
            // all clients.
            if (filtro.IdsClientes != null && filtro.IdsClientes.Any())
                query = query.Where(f => filtro.IdsClientes.Contains(f.IdCliente));
            if (filtro.PeriodoDeCriacao != null)
            {
                // Periods are inclusive by whole days. Times are dropped and the end moves to the
                // next midnight for use with a strict <, so a period ending on the 31st keeps
                // creations up to 23:59 that day.
                var inicio = filtro.PeriodoDeCriacao.DataInicial.Date;
                var fim = filtro.PeriodoDeCriacao.DataFinal.Date.AddDays(1);
                query = query.Where(f => f.DataDeCriacao >= inicio && f.DataDeCriacao < fim);
            }
            if (filtro.PeriodoDeVencimento != null)
            {
                var inicio = filtro.PeriodoDeVencimento.DataInicial.Date;
                var fim = filtro.PeriodoDeVencimento.DataFinal.Date.AddDays(1);
                query = query.Where(f => f.DataDeVencimento >= inicio && f.DataDeVencimento < fim);
            }

            // Ordering by due date and then Id gives the queue a stable order even when due dates
            // tie.
            return from f in query
                   orderby f.DataDeVencimento, f.Id
                   select new FilaDeFaturamentoDTO.Item
                   {
                       // NumeroOuIdDoContrato falls back to the contract id as text when there is
                       // no contract number, and is null when neither is set. PossuiObservacoes is
                       // true only for non-null, non-empty text.
                       Id = f.Id,
                       IdEmpresa = f.IdEmpresa,
                       IdCliente = f.IdCliente,
                       IdOrigem = f.IdOrigem,
                       Descricao = f.Descricao,
                       Quantidade = f.Quantidade,
                       UnidadeDeMedida = f.UnidadeDeMedida,
                       ValorUnitario = f.ValorUnitario,
                       ValorTotal = f.ValorTotal,
                       DataDeVencimento = f.DataDeVencimento,
                       IdItemDeNotaFiscal = f.IdItemDeNotaFiscal,
                       IdItemDeRecibo = f.IdItemDeRecibo,
                       NumeroDoContrato = f.NumeroDoContrato,
                       NumeroOuIdDoContrato = f.NumeroDoContrato ?? (f.IdContrato == null ? null : f.IdContrato.ToString()),
                       NumeroDaNotaFiscal = f.NumeroDaNotaFiscal,
                       NumeroDoRecibo = f.NumeroDoRecibo,
                       SaldoFaturamentoAntecipado = f.SaldoFaturamentoAntecipado,
                       ValorMateriais = f.ValorMateriais,
                       ValorServicos = f.ValorServicos,
                       PlacaOuIdentificacao = f.PlacaOuIdentificacao,
                       DataDeCriacao = f.DataDeCriacao,
                       NumerosNFsCanceladas = f.NumerosNFsCanceladas,
                       Observacoes = f.Observacoes,
                       PossuiObservacoes = f.Observacoes != null && f.Observacoes != "",
                       ValorAjuste = f.ValorAjuste,
                       NomeDaEmpresa = f.NomeDaEmpresa,
                       NomeDoSacado = f.NomeDoSacado,
                       Origem = f.Origem,
                       Situacao = f.Situacao,
                       NumeroDaNotaDeEmpenho = f.NumeroDaNotaDeEmpenho,
                       NumeroDaDotacao = f.NumeroDaDotacao,
                       NomeDoDepartamento = f.NomeDoDepartamento,
                       NomeDaUnidade = f.NomeDaUnidade,
                       NomeDoCentroDeCustos = f.NomeDoCentroDeCustos
                   };
        }

        /// <summary>
        /// Supplier invoice lines bought for a service-order billable item: the line's purchase
        /// order carries the order number (NumeroDoPedido) that the billable item has as origin id.
        /// Each line comes with its invoice's retention, attached files and justification counts.
        /// </summary>
        private IQueryable<ItemDeNota> recuperaItensDeNotasFiscaisDeFornecedores(FiltroDeFaturaveisDTO filtro)
        {
            // Only the ids are projected, and the query is not run here. It becomes a subquery
            // inside the Contains below, carrying every filter of recuperaFaturaveis.
            var idsFaturaveis = recuperaFaturaveis(filtro).Select(f => f.Id);
            // The item's IdOrigem is turned into text to meet NumeroDoPedido, so a match needs the
            // order number stored as exactly that text. Every join up to the invoice is inner: a
            // billable item with no invoiced purchase-order line gives no row, and one with
            // several invoice lines gives several rows.
            return from f in Db.GetTable<FaturavelView>()
                   join ordem in Db.GetTable<OrdemDeCompra>() on f.IdOrigem.ToString() equals ordem.NumeroDoPedido
                   join itemDaOrdem in Db.GetTable<ItemDeOrdemDeCompra>() on ordem.Id equals itemDaOrdem.IdOrdem
                   join itemDaNota in Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>() on (int?)itemDaOrdem.Id equals itemDaNota.IdItemDeOrdemDeCompra
                   join nota in Db.GetTable<NotaFiscalDeFornecedor>() on itemDaNota.IdNota equals nota.Id
                   join p in Db.GetTable<ViewPDFDeNFDeFornecedor>() on nota.Id equals p.IdNota into pdfs
                   from pdf in pdfs.DefaultIfEmpty()
                   join x in Db.GetTable<ViewXMLDeNFDeFornecedor>() on nota.Id equals x.IdNota into xmls
                   from xml in xmls.DefaultIfEmpty()
                   join r in Db.GetTable<ViewRSEDeNFDeFornecedor>() on nota.Id equals r.IdNota into rses
                   from rse in rses.DefaultIfEmpty()
                   join j in Db.GetTable<ViewContagemDeJustificativasPorNFDeFornecedor>() on nota.Id equals j.IdNota into contagens
                   from contagem in contagens.DefaultIfEmpty()
                   where f.Origem == "Ordem de serviço" && idsFaturaveis.Contains(f.Id)
                   select new ItemDeNota
                   {
                       // Missing files give null ids, missing justification counts give 0, and an
                       // invoice line without an item gets IdEmpresa-independent id 0.
                       IdFaturavel = f.Id,
                       IdNota = nota.Id,
                       IdItemDeEstoque = itemDaNota.IdItem ?? 0,
                       NumeroDaNota = nota.NumeroNotaFiscal.ToString(),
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

        /// <summary>
        /// The notes (Anotacao) attached to the supplier invoices of the billable items, as
        /// justifications for a missing file.
        /// </summary>
        private IQueryable<Justificativa> recuperaJustificativas(FiltroDeFaturaveisDTO filtro)
        {
            // Built on the invoice lines, so a note repeats for every line of the same invoice and
            // billable item. Distinct drops rows whose four fields are all the same.
            var itens = recuperaItensDeNotasFiscaisDeFornecedores(filtro);
            // Anotacao is generic: IdObjeto identifies a supplier invoice only together with this
            // link id. Notes without a reason are left out.
            var idVinculo = VinculoDeAnotacaoVO.NotaFiscalDeFornecedor.Id;
            return (from item in itens
                    join anotacao in Db.GetTable<AnotacaoEntity>() on item.IdNota equals anotacao.IdObjeto
                    where anotacao.IdVinculo == idVinculo && anotacao.IdMotivo != null
                    select new Justificativa
                    {
                        // IdMotivo.Value is read only for notes kept by the where clause, all of
                        // which have a reason.
                        IdFaturavel = item.IdFaturavel,
                        IdMotivo = anotacao.IdMotivo.Value,
                        NumeroDaNota = item.NumeroDaNota,
                        Texto = anotacao.Texto
                    }).Distinct();
        }
    }
}
