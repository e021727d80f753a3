/*
 * Builds a consolidated cash-flow report for a date range and a set of checking accounts.
 * MontaFiltroDefault prepares a starting filter, and MontaRelatorio runs its steps in a fixed
 * order through the shared filtro and relatorio fields. The report is a list of rows: an
 * opening-balance row first, the rows added by carregaLancamentosDoPeriodo, and a totals row last.
 * A final pass fills in the running balance of each middle row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.selectable;
using Domain.dto;
using BusinessObjects.dao;
using BusinessObjects.repository;
using BusinessObjects.dataContext;

namespace BusinessObjects.builder
{
    public partial class RelatorioConsolidadoMovimentacaoFinanceiraBuilder
    {
        /// <summary>
        /// Set by each MontaRelatorio call and read by every step, so one instance builds one
        /// report at a time.
        /// </summary>
        private FiltroRelatorioConsolidadoMovimentacaoFinanceiraDTO filtro;
        private RelatorioConsolidadoMovimentacaoFinanceiraDTO relatorio;

        /// <summary>
        /// Covers yesterday through today with every account from the repository preselected; each
        /// item's third value is the account's company id as text.
        /// </summary>
        public FiltroRelatorioConsolidadoMovimentacaoFinanceiraDTO MontaFiltroDefault()
        {
            RelatorioConsolidadoMovimentacaoFinanceiraBuilder builder = new RelatorioConsolidadoMovimentacaoFinanceiraBuilder();
            builder.filtro = new FiltroRelatorioConsolidadoMovimentacaoFinanceiraDTO();
            builder.filtro.DataInicial = DateTime.Today.AddDays(-1);
            builder.filtro.DataFinal = DateTime.Today;
            List<Domain.bo.ContaCorrenteBO> contas = new ContaCorrenteRepository().ListaContas();
            builder.filtro.Contas = new SelectableList();
            foreach (Domain.bo.ContaCorrenteBO conta in contas)
            {
                builder.filtro.Contas.Add(new SelectableItem(true, conta.Id, conta.Descricao, conta.IdEmpresa.ToString()));
            }

            return builder.filtro;
        }

        public RelatorioConsolidadoMovimentacaoFinanceiraDTO MontaRelatorio(FiltroRelatorioConsolidadoMovimentacaoFinanceiraDTO pFiltro)
        {
            // The step order matters: the totals need the opening balance, and calcula needs the
            // totals row already moved to the end.
            filtro = pFiltro;
            inicializa();
            carregaSaldoInicial();
            carregaLancamentosDoPeriodo();
            carregaSaldoFinal();
            calcula();
            return relatorio;
        }

        private void inicializa()
        {
            // Starts over with a fresh report, so nothing carries over from an earlier call.
            relatorio = new RelatorioConsolidadoMovimentacaoFinanceiraDTO();
            relatorio.Details = new List<RelatorioConsolidadoMovimentacaoFinanceiraDTO.Detail>();
            // Index 0 stays the opening row, which calcula uses as the first previous balance.
            relatorio.Details.Add(new RelatorioConsolidadoMovimentacaoFinanceiraDTO.Detail() { IsSaldoInicial = true, Descricao = "Saldo inicial", ValorSaldo = 0 });
            relatorio.Details.Add(new RelatorioConsolidadoMovimentacaoFinanceiraDTO.Detail() { IsSaldo = true, Descricao = "Totais/Saldo final", ValorEntrada = 0, ValorSaida = 0, ValorSaldo = 0 });
        }

        private void carregaSaldoInicial()
        {
            var result = from movimentacao in WorkingUnit.GetDb().GetTable<MovimentacaoFinanceira>()
                         join conta in WorkingUnit.GetDb().ContasCorrentes on
                         movimentacao.IdContaCorrente equals conta.Id
                         select new { movimentacao, conta };

            // Only movements due strictly before the start date count toward the opening balance.
            result = result.Where(movimentacao => movimentacao.movimentacao.DataVencimento < filtro.DataInicial.Date);

            // When no account is selected, the account filter is skipped and every account is
            // included.
            if (filtro.Contas.Any(c => c.Selected))
            {
                result = result.Where(m => filtro.Contas
                                               .Where(d => d.Selected == true)
                                               .Select(e => e.Id)
                                               .Contains(m.movimentacao.IdContaCorrente));
            }
            
            IEnumerable<MovimentacaoFinanceira> contasSaldoInicial = result.Select(m => m.movimentacao).AsEnumerable();

            RelatorioConsolidadoMovimentacaoFinanceiraDTO.Detail saldoInicial = relatorio.Details.FirstOrDefault(c => c.IsSaldoInicial == true);
            
            // Inflows minus outflows, e.g. inflows 100 + 50 and an outflow of 30 give 120.
            saldoInicial.ValorSaldo = contasSaldoInicial.Where(c => c.IsEntrada == true).Sum(c => c.Valor) 
                                    - contasSaldoInicial.Where(c => c.IsSaida == true).Sum(c => c.Valor);
        }

        private void carregaSaldoFinal()
        {
            var result = from movimentacao in WorkingUnit.GetDb().GetTable<MovimentacaoFinanceira>()
                         join conta in WorkingUnit.GetDb().ContasCorrentes on
                         movimentacao.IdContaCorrente equals conta.Id
                         select new { movimentacao, conta };
            
            // Both ends of the range are included, compared against the start and end dates at
            // midnight.
            result = result.Where(movimentacao => movimentacao.movimentacao.DataVencimento >= filtro.DataInicial.Date
                                               && movimentacao.movimentacao.DataVencimento <= filtro.DataFinal.Date);

            if (filtro.Contas.Any(c => c.Selected))
            {
                result = result.Where(m => filtro.Contas
                                               .Where(d => d.Selected == true)
                                               .Select(e => e.Id)
                                               .Contains(m.movimentacao.IdContaCorrente));
            }

            IEnumerable<MovimentacaoFinanceira> contasSaldoPeriodo = result.Select(m => m.movimentacao).AsEnumerable();

            RelatorioConsolidadoMovimentacaoFinanceiraDTO.Detail saldoInicial = relatorio.Details.FirstOrDefault(c => c.IsSaldoInicial == true);
            RelatorioConsolidadoMovimentacaoFinanceiraDTO.Detail totalSaldo = relatorio.Details.FirstOrDefault(c => c.IsSaldo == true);
                        
            // These totals pick rows by the Natureza text, while the opening balance uses the
            // IsEntrada and IsSaida flags.
            totalSaldo.ValorEntrada = contasSaldoPeriodo.Where(c => c.Natureza.Equals("ENTRADA")).Sum(c => c.Valor);
            totalSaldo.ValorSaida = contasSaldoPeriodo.Where(c => c.Natureza.Equals("SAIDA")).Sum(c => c.Valor);
            // For example, an opening balance of 120 with inflows of 200 and outflows of 80 gives
            // 240.
            totalSaldo.ValorSaldo = saldoInicial.ValorSaldo + totalSaldo.ValorEntrada - totalSaldo.ValorSaida;

            // Removing the totals row and adding it again moves it after any rows added in
            // between.
            relatorio.Details.Remove(totalSaldo);
            relatorio.Details.Add(totalSaldo);
        }

        private void calcula()
        {
            // Skips the opening row at the start and the totals row at the end; with only those
            // two rows the loop does not run.
            for (int i = 1; i < relatorio.Details.Count() - 1; i++)
            {
                RelatorioConsolidadoMovimentacaoFinanceiraDTO.Detail anterior = relatorio.Details[i - 1];
                RelatorioConsolidadoMovimentacaoFinanceiraDTO.Detail atual = relatorio.Details[i];

                // Missing amounts count as zero, so 120 followed by a row with an inflow of 50
                // gives 170, and a later outflow of 20 gives 150.
                atual.ValorSaldo = anterior.ValorSaldo + (atual.ValorEntrada ?? 0) - (atual.ValorSaida ?? 0);
            }
        }
    }
}
