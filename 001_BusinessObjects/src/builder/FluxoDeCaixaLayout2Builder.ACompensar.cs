/*
 * Adds projected amounts to the Layout2 cash flow from two sources: current-account movements
 * still to clear, and purchase-order instalments not yet turned into payables. Each loader runs
 * its query and then files every row two levels deep. The first level is the item for the ledger
 * account's mother account in Ingressos or Desembolsos, and the second is the ledger account's own
 * item inside it. The due date and amount then go to adicionaValor. Credits and debits share
 * recuperaMovimentacoesACompensar and differ only in the Natureza string and the side of the flow
 * they fill.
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
    public partial class FluxoDeCaixaLayout2Builder
    {
        /// <summary>
        /// Receipts of the chosen current accounts not yet cleared (due after today, up to the end
        /// of the flow, not reconciled), under each current account's ledger account.
        /// </summary>
        private void carregaCreditosACompensar(FluxoDeCaixaLayout2DTO fluxo, FiltroFluxoDeCaixaDTO filtro)
        {
            // Every ENTRADA row goes under Ingressos, looked up first by mother account and then
            // by ledger account within that item's Itens.
            foreach (var movimento in recuperaMovimentacoesACompensar(fluxo, filtro, "ENTRADA"))
            {
                var itemContaMae = recuperaItem(fluxo, fluxo.Ingressos.Itens, movimento.IdContaMae);
                var itemContaContabil = recuperaItem(fluxo, itemContaMae.Itens, movimento.IdContaContabil);
                adicionaValor(fluxo, itemContaContabil, movimento.DataVencimento, movimento.Valor);
            }
        }

        /// <summary>
        /// Payments of the chosen current accounts not yet cleared, as carregaCreditosACompensar.
        /// </summary>
        private void carregaDebitosACompensar(FluxoDeCaixaLayout2DTO fluxo, FiltroFluxoDeCaixaDTO filtro)
        {
            // Same two-level filing as the credits, but SAIDA movements go under Desembolsos.
            foreach (var movimento in recuperaMovimentacoesACompensar(fluxo, filtro, "SAIDA"))
            {
                var itemContaMae = recuperaItem(fluxo, fluxo.Desembolsos.Itens, movimento.IdContaMae);
                var itemContaContabil = recuperaItem(fluxo, itemContaMae.Itens, movimento.IdContaContabil);
                adicionaValor(fluxo, itemContaContabil, movimento.DataVencimento, movimento.Valor);
            }
        }

        /// <summary>
        /// Row shape for recuperaMovimentacoesACompensar, holding only what the loaders need to
        /// place a value: the ledger account, its mother account, the due date and the amount.
        /// </summary>
        private class MovimentoACompensar
        {
            public int IdContaContabil { get; set; }
            public int IdContaMae { get; set; }
            public DateTime DataVencimento { get; set; }
            public decimal Valor { get; set; }
        }

        /// <summary>
        /// Loads movements of one nature (ENTRADA or SAIDA) on the chosen current accounts,
        /// reaching each movement's ledger account through its current account.
        /// </summary>
        private List<MovimentoACompensar> recuperaMovimentacoesACompensar(FluxoDeCaixaLayout2DTO fluxo, FiltroFluxoDeCaixaDTO filtro, string natureza)
        {
            var idsContas = filtro.Contas.SelectedIds();
            var idsUnidades = filtro.UnidadesDeNegocio.SelectedIds();
            // Inner joins drop movements whose current account has no ledger account. Situation R
            // is left out. The due-date test is strictly after today, so movements due today are
            // excluded, while fluxo.DataFinal itself is included. An empty account selection
            // matches nothing. Unless QualquerUnidadeDeNegocio is set, current accounts with no
            // business unit are excluded.
            return (from movimentacao in Db.GetTable<MovimentacaoFinanceira>()
                    join contaCorrente in Db.ContasCorrentes on movimentacao.IdContaCorrente equals contaCorrente.Id
                    join conta in Db.GetTable<ContaContabil>() on contaCorrente.IdContaContabil equals (int?)conta.Id
                    where movimentacao.Natureza == natureza
                       && movimentacao.Situacao != "R"
                       && movimentacao.DataVencimento > DateTime.Today
                       && movimentacao.DataVencimento <= fluxo.DataFinal
                       && idsContas.Contains(contaCorrente.Id)
                       && (filtro.QualquerUnidadeDeNegocio || (contaCorrente.IdUnidadeDeNegocio != null && idsUnidades.Contains(contaCorrente.IdUnidadeDeNegocio.Value)))
                    select new MovimentoACompensar
                    {
                        // A ledger account without a mother account gets IdContaMae 0, so its
                        // movements are grouped under the item for id 0.
                        IdContaContabil = conta.Id,
                        IdContaMae = conta.IdContaMae ?? 0,
                        DataVencimento = movimentacao.DataVencimento,
                        Valor = movimentacao.Valor
                    }).ToList();
        }

        /// <summary>
        /// Instalments still to become payables of the approved purchase orders of the chosen
        /// companies and units, under the supplier's ledger account.
        /// </summary>
        private void carregaOrdensDeCompra(FluxoDeCaixaLayout2DTO fluxo, FiltroFluxoDeCaixaDTO filtro)
        {
            var idsEmpresas = filtro.Empresas.SelectedIds();
            // Empty lists mean no restriction here. With no company chosen, every company counts,
            // and when any unit is allowed the unit list is left empty so the unit test passes.
            var idsUnidades = filtro.QualquerUnidadeDeNegocio ? new List<int>() : filtro.UnidadesDeNegocio.SelectedIds();
            var aprovada = (int)Domain.enumeration.SituacaoDeOrdemDeCompra.APROVADA;
            // Only approved orders with a positive ValorAReceber due by fluxo.DataFinal. There is
            // no lower date bound, so instalments already past due are included at their own due
            // date. The supplier's ledger account is a left join, so suppliers without one still
            // count.
            var parcelas = (from parcela in Db.GetTable<ViewParcelaDeOrdemDeCompra>()
                            join ordem in Db.GetTable<OrdemDeCompra>() on parcela.IdOrdem equals ordem.Id
                            join fornecedor in Db.GetTable<ClienteFornecedorEntity>() on ordem.IdFornecedor equals fornecedor.Id
                            join c in Db.GetTable<ContaContabil>() on fornecedor.IdContaFornecedor equals (int?)c.Id into contas
                            from conta in contas.DefaultIfEmpty()
                            where ordem.Situacao == aprovada
                               && parcela.ValorAReceber > 0
                               && parcela.DataVencimento <= fluxo.DataFinal
                               && (idsEmpresas.Count == 0 || idsEmpresas.Contains(ordem.IdEmpresa))
                               && (idsUnidades.Count == 0 || (ordem.IdUnidadeDeNegocio != null && idsUnidades.Contains(ordem.IdUnidadeDeNegocio.Value)))
                            select new
                            {
                                // With no supplier account both ids are 0, so the amount is filed
                                // under item 0 inside item 0 of Desembolsos.
                                IdContaContabil = conta == null ? 0 : conta.Id,
                                IdContaMae = conta == null ? 0 : (conta.IdContaMae ?? 0),
                                parcela.DataVencimento,
                                parcela.ValorAReceber
                            }).ToList();

            // Instalments are outflows, so they go under Desembolsos like the debits.
            foreach (var parcela in parcelas)
            {
                var itemContaMae = recuperaItem(fluxo, fluxo.Desembolsos.Itens, parcela.IdContaMae);
                var itemContaContabil = recuperaItem(fluxo, itemContaMae.Itens, parcela.IdContaContabil);
                adicionaValor(fluxo, itemContaContabil, parcela.DataVencimento, parcela.ValorAReceber);
            }
        }
    }
}
