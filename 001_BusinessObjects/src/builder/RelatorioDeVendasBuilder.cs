/*
 * Builds the sales report from outbound invoice lines in two queries. The first joins each line
 * with its invoice, company and client, left-joins the optional invoice view, contract, business
 * unit, unit of measure and stock item, and filters by permitted company and issue date. The
 * second takes the billing invoice ids found in those rows and fetches the earliest receivable due
 * date per invoice. The rows are then mapped in memory to report items, which fall back to the
 * issue date when no due date is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.repository;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Sales report: the lines of the outbound invoices of a period.
    /// </summary>
    public class RelatorioDeVendasBuilder : BuilderBase
    {
        /// <summary>
        /// One item per line of the outbound invoices of the permitted companies issued in the
        /// period (both days inclusive), with its invoice, client, company, contract, business
        /// unit, unit of measure and values; the due date is the earliest due date of the
        /// invoice's receivables (the issue date when it has none). In issue date and invoice
        /// order.
        /// </summary>
        public RelatorioDeVendasDTO GeraRelatorio(DateTime dataInicial, DateTime dataFinal)
        {
            // Company visibility is enforced only through this id list in the where clause, so an
            // empty list yields an empty report.
            var idsEmpresas = new EmpresaRepository().ListaIdsDasEmpresasPermitidas();
            var inicio = dataInicial.Date;
            // The end bound is midnight of the day after dataFinal and is compared with <, so
            // issues at any time on dataFinal are included. For example, 1 to 31 March covers 1
            // March 00:00 up to, but excluding, 1 April 00:00.
            var fim = dataFinal.Date.AddDays(1);

            // The joins to invoice, company and client are inner joins, so a line missing any of
            // those rows is dropped. The joins ending in DefaultIfEmpty are left joins, and their
            // missing rows surface as null fields.
            var query = from item in Db.GetTable<ItemDeNotaFiscalDeSaidaEntity>()
                        join nota in Db.GetTable<NotaFiscalDeSaidaEntity>() on item.IdNota equals nota.Id
                        join empresa in Db.GetTable<Empresa>() on nota.IdEmpresa equals empresa.Id
                        join cliente in Db.GetTable<ClienteFornecedorEntity>() on nota.IdCliente equals cliente.Id
                        join v in Db.GetTable<ViewNotaFiscalDeSaida>() on nota.Id equals v.IdNota into views
                        from view in views.DefaultIfEmpty()
                        join c in Db.GetTable<ContratoDeVendaDeGraos>() on item.IdContratoDeVendaDeGraos equals (int?)c.Id into contratos
                        from contrato in contratos.DefaultIfEmpty()
                        join u in Db.GetTable<UnidadeDeNegocio>() on item.IdUnidadeDeNegocio equals (int?)u.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        join m in Db.GetTable<UnidadeDeMedida>() on item.IdUnidadeDeMedida equals (int?)m.Id into medidas
                        from medida in medidas.DefaultIfEmpty()
                        join i in Db.GetTable<ItemDeEstoque>() on item.IdItem equals (int?)i.Id into itensDeEstoque
                        from itemDeEstoque in itensDeEstoque.DefaultIfEmpty()
                        where idsEmpresas.Contains(nota.IdEmpresa)
                           && nota.DataDeEmissao >= inicio
                           && nota.DataDeEmissao < fim
                        orderby nota.DataDeEmissao, nota.NumeroNotaFiscal, item.Id
                        select new
                        {
                            // Projected to an anonymous type first because the due date needs a
                            // second query keyed by these rows' invoice ids. Discriminacao prefers
                            // the line's own specification text and falls back to the stock item's
                            // name.
                            nota.DataDeEmissao,
                            nota.NumeroNotaFiscal,
                            IdFatura = view == null ? null : view.IdFatura,
                            item.Quantidade,
                            item.ValorTotal,
                            item.ValorDesconto,
                            item.ValorAcrescimosEDescontos,
                            item.ValorFrete,
                            nota.NaturezaDaOperacao,
                            NomeDaEmpresa = empresa.Nome,
                            NomeDoCliente = cliente.Nome,
                            NumeroDoContrato = contrato == null ? null : contrato.Numero,
                            NomeDaUnidadeDeNegocio = unidade == null ? null : unidade.Nome,
                            Abreviatura = medida == null ? null : medida.Abreviatura,
                            Discriminacao = item.Especificacoes ?? (itemDeEstoque == null ? null : itemDeEstoque.Nome)
                        };
            // Materialising here fixes the rows whose invoice ids drive the receivables query.
            var linhas = query.ToList();

            // Collects distinct, non-null invoice ids cast to int? so they match
            // ContaAReceber.IdFatura in the Contains below. Lines without an invoice add nothing.
            var idsFaturas = linhas.Where(l => l.IdFatura != null).Select(l => (int?)l.IdFatura.Value).Distinct().ToList();
            // Keeps the earliest due date per invoice. For example, receivables due 10 and 25
            // April give 10 April. An invoice with no receivable gets no entry, which sends it to
            // the issue-date fallback below.
            var vencimentos = Db.GetTable<ContaAReceber>()
                                .Where(c => idsFaturas.Contains(c.IdFatura))
                                .GroupBy(c => c.IdFatura.Value)
                                .Select(g => new { IdFatura = g.Key, DataVencimento = g.Min(c => c.DataVencimento) })
                                .ToDictionary(v => v.IdFatura, v => v.DataVencimento);

            var relatorio = new RelatorioDeVendasDTO();
            // The mapping runs in memory and keeps the query's order: issue date, invoice number,
            // then line id.
            relatorio.Itens = linhas.Select(l => new RelatorioDeVendasDTO.Item
            {
                DataDeEmissao = l.DataDeEmissao,
                NumeroDaNotaFiscalDeSaida = l.NumeroNotaFiscal,
                IdFatura = l.IdFatura,
                DataDeVencimento = l.IdFatura != null && vencimentos.ContainsKey(l.IdFatura.Value) ? vencimentos[l.IdFatura.Value] : l.DataDeEmissao,
                QuantidadeSaida = l.Quantidade,
                ValorTotalSaida = l.ValorTotal,
                ValorDescontoNota = l.ValorDesconto,
                ValorAcrescimosSaida = l.ValorAcrescimosEDescontos,
                ValorDoFrete = l.ValorFrete,
                NaturezaDaOperacao = l.NaturezaDaOperacao,
                NomeDaEmpresa = l.NomeDaEmpresa,
                NomeDoCliente = l.NomeDoCliente,
                NumeroDoContrato = l.NumeroDoContrato,
                NomeDaUnidadeDeNegocio = l.NomeDaUnidadeDeNegocio,
                AbreviaturaDaUnidadeDeMedida = l.Abreviatura,
                Discriminacao = l.Discriminacao
            }).ToList();
            return relatorio;
        }
    }
}
