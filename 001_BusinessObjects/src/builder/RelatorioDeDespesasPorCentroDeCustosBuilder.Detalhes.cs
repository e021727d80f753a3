/*
 * Builds a twelve-month expense grid per account for the selected cost centres. One database query
 * reads the window's entry lines. They are grouped by account in memory, and each group's signed
 * values are added into a twelve-slot array by month. The array fills the row's twelve value
 * columns and its total. The new list then replaces the report's detail list.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class RelatorioDeDespesasPorCentroDeCustosBuilder
    {
        /// <summary>
        /// One row per account with the debits less credits posted to the chosen cost centres in
        /// each of the twelve months that end at the final month (Valor01 is the oldest month).
        /// Forecast entries are left out.
        /// </summary>
        void carregaDetalhes()
        {
            // For a final month of March, the window runs from the first of April a year earlier
            // up to, but not including, the first of April. The day part of the final date is
            // ignored.
            var inicio = new DateTime(filtro.DataFinal.Year, filtro.DataFinal.Month, 1).AddMonths(-11);
            var fim = new DateTime(filtro.DataFinal.Year, filtro.DataFinal.Month, 1).AddMonths(1);

            var partidas = (from p in db.GetTable<ViewPartidaContabil>()
                            where filtro.IdsEmpresas.Contains(p.LancamentoIdEmpresa)
                               && p.PartidaIdCentroDeCusto != null
                               && filtro.IdsCentrosDeCustos.Contains(p.PartidaIdCentroDeCusto.Value)
                               && p.LancamentoDataReferencia >= inicio
                               && p.LancamentoDataReferencia < fim
                               && !p.LancamentoIsPrevisao
                            select new
                            {
                                // Debits are positive and every other nature is negated, so an
                                // account with more credits than debits in a month shows a
                                // negative value.
                                p.PartidaIdContaContabil,
                                p.ContaNome,
                                p.ContaCodigoReduzido,
                                p.LancamentoDataReferencia,
                                Valor = p.PartidaNatureza == "DEBITO" ? p.PartidaValor : -p.PartidaValor
                            }).ToList();

            var detalhes = new BindingList<Domain.bo.RelatorioDeDespesasPorCentroDeCustos.Detalhe>();
            // Accounts are grouped by id, name and short code and sorted by name. Only accounts
            // with at least one line in the window get a row.
            foreach (var conta in partidas.GroupBy(p => new { p.PartidaIdContaContabil, p.ContaNome, p.ContaCodigoReduzido }).OrderBy(g => g.Key.ContaNome))
            {
                var valores = new decimal[12];
                foreach (var partida in conta)
                {
                    // The slot is the month's distance from inicio. With inicio in April, a
                    // January line gives 12 + 1 - 4 = 9 (Valor10) and a March line gives 11
                    // (Valor12). The date filter keeps every slot within 0 to 11.
                    int mes = (partida.LancamentoDataReferencia.Year - inicio.Year) * 12 + partida.LancamentoDataReferencia.Month - inicio.Month;
                    valores[mes] += partida.Valor;
                }
                var detalhe = new Domain.bo.RelatorioDeDespesasPorCentroDeCustos.Detalhe();
                // The account is shown as its name followed by its short code in brackets.
                detalhe.NomeConta = string.Format("{0} ({1})", conta.Key.ContaNome, conta.Key.ContaCodigoReduzido);
                detalhe.Valor01 = valores[0];
                detalhe.Valor02 = valores[1];
                detalhe.Valor03 = valores[2];
                detalhe.Valor04 = valores[3];
                detalhe.Valor05 = valores[4];
                detalhe.Valor06 = valores[5];
                detalhe.Valor07 = valores[6];
                detalhe.Valor08 = valores[7];
                detalhe.Valor09 = valores[8];
                detalhe.Valor10 = valores[9];
                detalhe.Valor11 = valores[10];
                detalhe.Valor12 = valores[11];
                detalhe.ValorTotal = valores.Sum();
                detalhes.Add(detalhe);
            }
            relatorio.Detalhes = detalhes;
        }
    }
}
