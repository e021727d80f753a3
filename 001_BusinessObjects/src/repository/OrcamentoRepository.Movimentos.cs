/*
 * Sums accounting movements per account and month for budgeting, filtered by companies and an
 * inclusive date range. The cash version reads lines from the ViewLancamentoCaixa view. The two
 * accrual versions each narrow the PartidaContabil table by business unit or cost centre, then
 * pass that query to listaMovimentoContabil. That helper adds the company and date filters, the
 * grouping and the signed sum, so everything runs as one database query at ToList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.repository
{
    public partial class OrcamentoRepository
    {
        /// <summary>
        /// Cash movement per account and month of the business units, as
        /// ListaMovimentoDeCaixaPorContaMesECentroDeCusto does for cost centres.
        /// </summary>
        public List<MovimentoContabilPorContaEMesDTO> ListaMovimentoDeCaixaPorContaMesEUnidadeDeNegocio(IEnumerable<int> idsEmpresas,
            IEnumerable<int> idsUnidadesDeNegocio, DateTime dataInicial, DateTime dataFinal)
        {
            // Lines without a business unit are excluded in the same condition, ahead of the cast
            // to int in the unit test. Both date limits are inclusive. The inner join with
            // ContaContabil drops lines whose account row is missing.
            var query = from lancamento in Db.GetTable<ViewLancamentoCaixa>()
                        join conta in Db.GetTable<ContaContabil>() on lancamento.IdContaContabil equals conta.Id
                        where (lancamento.IdUnidadeDeNegocio != null)
                        && (idsEmpresas.Contains(lancamento.IdEmpresa))
                        && (idsUnidadesDeNegocio.Contains((int)lancamento.IdUnidadeDeNegocio))
                        && (lancamento.DataReferencia >= dataInicial)
                        && (lancamento.DataReferencia <= dataFinal)
                        group lancamento by new
                        {
                            // Natureza does not split groups: every line of one account joins the
                            // same ContaContabil row, and Natureza is not used in the result.
                            lancamento.IdContaContabil,
                            lancamento.DataReferencia.Month,
                            conta.Natureza
                        } into grupo
                        select new MovimentoContabilPorContaEMesDTO
                        {
                            // Each line contributes its ValorEntrada, or its ValorSaida when
                            // ValorEntrada is null.
                            IdConta = grupo.Key.IdContaContabil,
                            Mes = grupo.Key.Month,
                            Valor = grupo.Sum(l => l.ValorEntrada == null ? (decimal)l.ValorSaida : (decimal)l.ValorEntrada)
                        };

            // An empty list of companies or units yields an empty result, since Contains then
            // matches nothing.
            return query.ToList();
        }

        /// <summary>
        /// Accrual movement per account and month of the business units: the lines (not
        /// forecasts) on the account's own side (credits of a CREDORA account, debits of the
        /// others) add, the others subtract.
        /// </summary>
        public List<MovimentoContabilPorContaEMesDTO> ListaMovimentoContabilPorContaMesEUnidadeDeNegocio(IEnumerable<int> idsEmpresas,
            IEnumerable<int> idsUnidadesDeNegocio, DateTime dataInicial, DateTime dataFinal)
        {
            // Partidas without a business unit are filtered out in the same condition as the cast
            // to int. The query is not executed here.
            var partidas = Db.GetTable<PartidaContabil>()
                .Where(p => p.IdUnidadeDeNegocio != null && idsUnidadesDeNegocio.Contains((int)p.IdUnidadeDeNegocio));

            // The helper adds the remaining filters to this query, so both steps run as one.
            return listaMovimentoContabil(partidas, idsEmpresas, dataInicial, dataFinal);
        }

        /// <summary>
        /// Accrual movement per account and month of the cost centres, as for business units.
        /// </summary>
        public List<MovimentoContabilPorContaEMesDTO> ListaMovimentoContabilPorContaMesECentroDeCusto(IEnumerable<int> idsEmpresas,
            IEnumerable<int> idsCentrosDeCustos, DateTime dataInicial, DateTime dataFinal)
        {
            // Same narrowing as for business units, on IdCentroDeCusto.
            var partidas = Db.GetTable<PartidaContabil>()
                .Where(p => p.IdCentroDeCusto != null && idsCentrosDeCustos.Contains((int)p.IdCentroDeCusto));

            return listaMovimentoContabil(partidas, idsEmpresas, dataInicial, dataFinal);
        }

        /// <summary>
        /// Shared body of both accrual lists. It adds the non-forecast, company and inclusive date
        /// filters to the given partidas, joins each one to its account and groups by account and
        /// month. Partidas whose account is missing from ContaContabil are dropped by the inner
        /// join.
        /// </summary>
        private List<MovimentoContabilPorContaEMesDTO> listaMovimentoContabil(IQueryable<PartidaContabil> partidas, IEnumerable<int> idsEmpresas, DateTime dataInicial, DateTime dataFinal)
        {
            // Like the cash query, rows are grouped by month only, not by year.
            var query = from partida in partidas
                        join conta in Db.GetTable<ContaContabil>() on partida.IdContaContabil equals conta.Id
                        where !partida.IsPrevisao
                        && (idsEmpresas.Contains(partida.IdEmpresa))
                        && (partida.DataReferencia >= dataInicial)
                        && (partida.DataReferencia <= dataFinal)
                        group new { partida, conta } by new
                        {
                            partida.IdContaContabil,
                            partida.DataReferencia.Month
                        } into grupo
                        select new MovimentoContabilPorContaEMesDTO
                        {
                            // Sign rule example: on a CREDORA account, a CREDITO of 100 and a
                            // DEBITO of 30 give 100 - 30 = 70. On any other account the same two
                            // partidas give -100 + 30 = -70.
                            IdConta = grupo.Key.IdContaContabil,
                            Mes = grupo.Key.Month,
                            Valor = grupo.Sum(h => (h.conta.Natureza == "CREDORA" ? h.partida.Natureza == "CREDITO" : h.partida.Natureza == "DEBITO") ? h.partida.Valor : -h.partida.Valor)
                        };

            // An empty list of companies, or no partidas in range, gives an empty list.
            return query.ToList();
        }
    }
}
