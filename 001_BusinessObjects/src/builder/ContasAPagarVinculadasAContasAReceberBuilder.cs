/*
 * Builds the report of payables tied to billable items from one database view. EmiteRelatorio
 * narrows the view with the filter's optional criteria, each added as a further Where. It then
 * projects the ordered result into report items whose paid, billed, authorized and invoiced
 * amounts come straight from the view.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.view;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Payables tied to billable items (the purchases made for a client's service orders), with
    /// how much of them has been billed to the client.
    /// </summary>
    public class ContasAPagarVinculadasAContasAReceberBuilder : BuilderBase
    {
        /// <summary>
        /// The payables of the chosen companies (and clients, when any are chosen) issued and due
        /// in the given periods (each only when given), in due date and supplier order.
        /// </summary>
        public ContasAPagarVinculadasAContasAReceberDTO EmiteRelatorio(FiltroDeContasAPagarVinculadasAContasAReceberDTO filtro)
        {
            // AsQueryable gives a variable of type IQueryable, so each optional criterion can be
            // chained onto it; nothing runs until ToList.
            var query = Db.GetTable<ViewContaAPagarVinculadaAFaturavel>().AsQueryable();
            // A null company list leaves companies open, but an empty one matches no row. For
            // clients, both null and empty leave them open.
            if (filtro.IdsEmpresas != null)
                query = query.Where(c => filtro.IdsEmpresas.Contains(c.IdEmpresa));
            if (filtro.IdsClientes != null && filtro.IdsClientes.Any())
                query = query.Where(c => filtro.IdsClientes.Contains(c.IdCliente));
            if (filtro.PeriodoDeEmissao != null)
            {
                // The issue date range is half-open: DataInicial on the 1st and DataFinal on the
                // 10th give the 1st at 00:00 up to the 11th at 00:00, so the whole last day
                // counts.
                var inicio = filtro.PeriodoDeEmissao.DataInicial.Date;
                var fim = filtro.PeriodoDeEmissao.DataFinal.Date.AddDays(1);
                query = query.Where(c => c.DataEmissao >= inicio && c.DataEmissao < fim);
            }
            if (filtro.PeriodoDeVencimento != null)
            {
                // The due date range is half-open in the same way. With both periods set, a
                // payable must fall in both.
                var inicio = filtro.PeriodoDeVencimento.DataInicial.Date;
                var fim = filtro.PeriodoDeVencimento.DataFinal.Date.AddDays(1);
                query = query.Where(c => c.DataVencimento >= inicio && c.DataVencimento < fim);
            }

            var relatorio = new ContasAPagarVinculadasAContasAReceberDTO();
            // IdContaAPagar breaks ties between payables due the same day to the same supplier, so
            // rows come in a repeatable order.
            relatorio.Itens = (from c in query
                               orderby c.DataVencimento, c.NomeDoFornecedor, c.IdContaAPagar
                               select new ContasAPagarVinculadasAContasAReceberDTO.Item
                               {
                                   // Every amount is copied from the view as it is; none is
                                   // computed here.
                                   IdContaAPagar = c.IdContaAPagar,
                                   IdEmpresa = c.IdEmpresa,
                                   NomeDaEmpresa = c.NomeDaEmpresa,
                                   IdCliente = c.IdCliente,
                                   NomeDoCliente = c.NomeDoCliente,
                                   NomeDoFornecedor = c.NomeDoFornecedor,
                                   CnpjDoFornecedor = c.CnpjDoFornecedor,
                                   NumeroDocumento = c.NumeroDocumento,
                                   NumeroDoPedido = c.NumeroDoPedido,
                                   DataEmissao = c.DataEmissao,
                                   DataVencimento = c.DataVencimento,
                                   NumeroParcela = c.NumeroParcela,
                                   ValorPrincipal = c.ValorPrincipal,
                                   ValorPago = c.ValorPago,
                                   DataDoUltimoPagamento = c.DataDoUltimoPagamento,
                                   ValorFaturado = c.ValorFaturado,
                                   ValorRecebidoPorAdiantamento = c.ValorRecebidoPorAdiantamento,
                                   ValorFaturamentoAutorizado = c.ValorFaturamentoAutorizado,
                                   ValorAguardandoAutorizacao = c.ValorAguardandoAutorizacao,
                                   ValorAguardandoEncaminhamento = c.ValorAguardandoEncaminhamento,
                                   ValorBrutoNotasFiscais = c.ValorBrutoNotasFiscais,
                                   ValorLiquidoNotasFiscais = c.ValorLiquidoNotasFiscais
                               }).ToList();
            return relatorio;
        }
    }
}
