/*
 * Fills the realized cash-flow report. Cash-book lines are summed into the analytic accounts of
 * the RECEBIMENTOS and PAGAMENTOS branches by date interval, and a final balance is worked out for
 * each chosen current account. carregaValores reads the interval columns from fluxo.Intervalos, so
 * those must be in place before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class FluxoDeCaixaRealizadoBuilder
    {
        /// <summary>
        /// Puts the cash-book lines of the chosen companies and current accounts in the report's
        /// period on their result account: money in under RECEBIMENTOS and money out under
        /// PAGAMENTOS, both as positive amounts, in the column of the interval holding the date.
        /// </summary>
        private void carregaValores(Movimento hierarquia, FiltroDoFluxoDeCaixaRealizadoDTO filtro)
        {
            var dataInicial = filtro.DataInicial.Date;
            var dataFinal = filtro.DataFinal.Date;
            // Loaded once and grouped by ledger account. A lookup gives an empty sequence for an
            // account without lines, so analytic accounts with no entries add nothing. Null entry
            // and exit values count as 0.
            var lancamentos = (from l in Db.GetTable<ViewLancamentoCaixa>()
                               where filtro.IdsEmpresas.Contains(l.IdEmpresa)
                                  && filtro.IdsContasCorrentes.Contains(l.IdContaCorrente)
                                  && l.DataReferencia >= dataInicial
                                  && l.DataReferencia <= dataFinal
                               select new
                               {
                                   l.IdContaContabil,
                                   l.DataReferencia,
                                   Entrada = l.ValorEntrada ?? 0,
                                   Saida = l.ValorSaida ?? 0
                               }).ToList().ToLookup(l => l.IdContaContabil);

            // The walk goes category, then synthetic account, then analytic account. Only analytic
            // accounts receive values, and any other category is left alone.
            foreach (var categoria in hierarquia.Movimentos.Where(m => m.Nome == Recebimentos || m.Nome == Pagamentos))
            {
                bool isRecebimento = categoria.Nome == Recebimentos;
                foreach (var sintetica in categoria.Movimentos)
                {
                    foreach (var analitica in sintetica.Movimentos)
                    {
                        foreach (var lancamento in lancamentos[analitica.IdConta])
                        {
                            // A line with both an entry and an exit adds to both branches, each
                            // taking its own side; a zero side adds nothing.
                            var valor = isRecebimento ? lancamento.Entrada : lancamento.Saida;
                            if (valor == 0) continue;
                            // The first interval whose inclusive bounds hold the date gives the
                            // column. A date outside every interval returns -1, and the line is
                            // dropped from both the column and the total.
                            int indice = fluxo.Intervalos.FindIndex(i => lancamento.DataReferencia.Date >= i.DataInicial && lancamento.DataReferencia.Date <= i.DataFinal);
                            if (indice < 0) continue;
                            analitica.Valores[indice] += valor;
                            analitica.ValorTotal += valor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The balance of each chosen current account of the chosen companies at the report's end
        /// date: money in less money out of every entry due up to that date.
        /// </summary>
        private List<FluxoDeCaixaRealizadoBO.ComponenteDeSaldo> carregaComponentesDoSaldoFinal(FiltroDoFluxoDeCaixaRealizadoDTO filtro)
        {
            var dataFinal = filtro.DataFinal;
            // There is no start date: every movement of the account due up to the end date counts,
            // with ENTRADA positive and any other nature negative. For example, entries of 500 and
            // a payment of 200 give 300.
            var saldos = (from movimentacao in Db.GetTable<MovimentacaoFinanceira>()
                          where movimentacao.DataVencimento <= dataFinal
                             && filtro.IdsContasCorrentes.Contains(movimentacao.IdContaCorrente)
                          group movimentacao by movimentacao.IdContaCorrente into grupo
                          select new
                          {
                              IdContaCorrente = grupo.Key,
                              Valor = grupo.Sum(m => m.Natureza == "ENTRADA" ? m.Valor : -m.Valor)
                          }).ToDictionary(s => s.IdContaCorrente, s => s.Valor);

            // Accounts are sorted by name and built in memory after ToList. One without movements
            // gets balance 0 rather than being left out.
            return (from contaCorrente in Db.ContasCorrentes
                    where filtro.IdsContasCorrentes.Contains(contaCorrente.Id)
                       && filtro.IdsEmpresas.Contains(contaCorrente.IdEmpresa)
                    orderby contaCorrente.Nome
                    select new { contaCorrente.Id, contaCorrente.Nome })
                   .ToList()
                   .Select(c => new FluxoDeCaixaRealizadoBO.ComponenteDeSaldo
                   {
                       IdContaCorrente = c.Id,
                       NomeDaContaCorrente = c.Nome,
                       Valor = saldos.ContainsKey(c.Id) ? saldos[c.Id] : 0
                   })
                   .ToList();
        }
    }
}
