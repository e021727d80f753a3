/*
 * Builds a ledger for one account over a date range and a set of companies, as a list of rows led
 * by an opening-balance row and closed by a totals row. The header is checked and filled first.
 * The dated entries are then loaded, and the opening balance is worked out from stored per-company
 * balances plus the movement between their date and the range start. The totals row needs the
 * opening row already in place. The running balances need the opening row first and the totals row
 * last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using BusinessObjects.repository;
using Domain.bo;
using System.Data;
using RENRAVO.Infra.TypeExtension;
using System.Data.Linq;
using Domain.entity;


namespace BusinessObjects.builder
{
    public class RazaoIRPFBuilder : BuilderBase
    {
        /// <summary>
        /// Any failed check throws a plain Exception with a Portuguese message. The call order
        /// below sets the row layout the balance steps depend on.
        /// </summary>
        public RazaoIRPFBO MontaRazao(FiltroDoRazaoIRPFDTO filtro)
        {
            var razao = new RazaoIRPFBO();

            carregaCabecalho(razao, filtro);
            var partidas = recuperaPartidas(filtro).ToList();

            razao.Partidas = partidas;

            // Every selected company's stored balances must share one reference date, because a
            // single date bounds the earlier-movement query.
            var saldosPorEmpresa = new SaldoInicialIRPFRepository().ListaSaldos(filtro.IdsEmpresas);
            if (saldosPorEmpresa.Any())
                if (saldosPorEmpresa.Select(s => s.DataDeReferencia).Distinct().Count() > 1)
                    throw new Exception("Empresas com saldos iniciais em datas diferentes!");

            // With no stored balances the date falls back to the range start, so the
            // earlier-movement window below is empty and the opening balance is 0.
            var dataInicialDoSaldo = saldosPorEmpresa.Any() ? saldosPorEmpresa.First().DataDeReferencia : filtro.DataInicial;

            if (filtro.DataInicial < dataInicialDoSaldo)
                throw new Exception(String.Format("Data inicial inferior à data de implantação dos saldos ({0})", dataInicialDoSaldo.ToString("dd/MM/yyyy")));

            var saldoInicial = dataInicialDoSaldo <= filtro.DataInicial ? calculaSaldoInicial(saldosPorEmpresa, filtro) : 0;
            var movimentoAnterior = recuperaMovimentoAnterior(filtro, dataInicialDoSaldo);

            // The opening row has no debit or credit, so the totals below count only real entries.
            // For example, a stored debit of 100 plus earlier movement of 30 debit and 10 credit
            // gives 120.
            razao.Partidas.Insert(0, new RazaoIRPFBO.Partida()
            {
                IsSaldoInicial = true,
                Historico = "Saldo inicial",
                ValorSaldo = saldoInicial + movimentoAnterior
            });

            calculaSaldoFinal(razao);
            calculaSaldosDosDetalhes(razao);

            return razao;
        }

        private void carregaCabecalho(RazaoIRPFBO razao, FiltroDoRazaoIRPFDTO filtro)
        {
            var conta = new ContaIRPFRepository().ConsultaConta(filtro.IdContaContabil);

            if (conta == null)
                throw new Exception("Conta contábil não encontrada!");

            razao.DescricaoDaContaContabil = String.Format("{0} - {1} ({2})", conta.Classificacao, conta.Nome, conta.CodigoReduzido);

            if (!filtro.IdsEmpresas.Any())
                throw new Exception("Nenhuma empresa selecionada!");

            var empresas = new EmpresaRepository().ListaEmpresas(filtro.IdsEmpresas);

            // Up to three names are joined with commas; more show only the first followed by "e
            // outras".
            if (empresas.Count <= 3)
            {
                var nomesDasEmpresas = empresas.Select(e => e.Nome).ToList();
                razao.NomesDasEmpresas = nomesDasEmpresas.FromList(", ");
            }
            else
            {
                var primeiroNome = empresas.Select(e => e.Nome).FirstOrDefault();
                razao.NomesDasEmpresas = String.Format("{0} e outras", primeiroNome);
            }

            var dataInicial = filtro.DataInicial.ToString("dd/MM/yyyy");
            var dataFinal = filtro.DataFinal.ToString("dd/MM/yyyy");

            razao.Periodo = String.Format("De {0} a {1}", dataInicial, dataFinal);
        }

        private decimal calculaSaldoInicial(List<SaldosIniciaisIRPFContainerDTO> saldosPorEmpresa, FiltroDoRazaoIRPFDTO filtro)
        {
            // A company with no balance for the account yields null and is skipped; each other
            // balance adds its debit minus its credit, with missing sides counted as 0.
            var saldosDasEmpresas = saldosPorEmpresa.Select(s => s.SaldoDaConta(filtro.IdContaContabil));

            return saldosDasEmpresas.Where(s => s != null).Sum(s => (s.ValorDebito ?? 0) - (s.ValorCredito ?? 0));
        }

        private decimal recuperaMovimentoAnterior(FiltroDoRazaoIRPFDTO filtro, DateTime dataDoSaldoInicial)
        {
            // Any failure in the query returns 0, so the opening balance then rests on the stored
            // balances alone.
            try
            {
                var lancamentos = Db.GetTable<LancamentoIRPFEntity>();
                var partidas = Db.GetTable<PartidaIRPFEntity>();

                // Both date bounds are exclusive, so entries dated on the balance date or on the
                // range start are not counted here. Debits add and credits subtract.
                var valoresDasPartidas = lancamentos.Join(partidas, lancamento => lancamento.Id, partida => partida.IdLancamento, (lancamento, partida) => new { lancamento = lancamento, partida = partida })
                    .Where(h => h.partida.IdContaIRPF == filtro.IdContaContabil && filtro.IdsEmpresas.Contains(h.lancamento.IdEmpresa) && h.lancamento.DataReferencia < filtro.DataInicial && h.lancamento.DataReferencia > dataDoSaldoInicial)
                        .Select(h => h.partida.Natureza == "DEBITO" ? h.partida.Valor : -h.partida.Valor);

                return valoresDasPartidas.Sum();
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns a deferred query that runs when MontaRazao calls ToList.
        /// </summary>
        private IQueryable<Domain.bo.RazaoIRPFBO.Partida> recuperaPartidas(FiltroDoRazaoIRPFDTO filtro)
        {
            var lancamentos = Db.GetTable<LancamentoIRPFEntity>();
            var partidas = Db.GetTable<PartidaIRPFEntity>();

            var join = lancamentos.Join(partidas, lancamento => lancamento.Id, partida => partida.IdLancamento, (lancamento, partida) => new { lancamento = lancamento, partida = partida });

            // Date then entry Id gives a stable order, which the running balances follow row by
            // row.
            var linqPartidas = join
                .Where(h => h.partida.IdContaIRPF == filtro.IdContaContabil && filtro.IdsEmpresas.Contains(h.lancamento.IdEmpresa) && h.lancamento.DataReferencia >= filtro.DataInicial && h.lancamento.DataReferencia <= filtro.DataFinal)
                .OrderBy(h => h.lancamento.DataReferencia).ThenBy(h => h.lancamento.Id)
                .Select(h => new Domain.bo.RazaoIRPFBO.Partida
                {
                    Data = h.lancamento.DataReferencia,
                    IdLancamentoBaixa = h.lancamento.IdOrigem,
                    IdLancamento = h.partida.IdLancamentoProvisao,
                    IdPartida = h.partida.Id,
                    NumeroDocumento = h.lancamento.NumeroDocumento,
                    Historico = h.lancamento.Historico + " " + (h.partida.Historico ?? " "),
                    ValorCredito = h.partida.Natureza == "CREDITO" ? (decimal?)h.partida.Valor : null,
                    ValorDebito = h.partida.Natureza == "DEBITO" ? (decimal?)h.partida.Valor : null
                });

            return linqPartidas;
        }

        private void calculaSaldoFinal(RazaoIRPFBO razao)
        {
            // The totals row starts at zero so that summing over every row, itself included, adds
            // nothing extra.
            razao.Partidas.Add(new RazaoIRPFBO.Partida()
            {
                IsSaldoFinal = true,
                Historico = "Totais/Saldo final",
                ValorDebito = 0,
                ValorCredito = 0,
                ValorSaldo = 0
            });

            var saldoInicialLocal = razao.Partidas.SingleOrDefault(c => c.IsSaldoInicial);
            var saldoFinal = razao.Partidas.SingleOrDefault(c => c.IsSaldoFinal);

            saldoFinal.ValorDebito = razao.Partidas.Sum(c => c.ValorDebito);
            saldoFinal.ValorCredito = razao.Partidas.Sum(c => c.ValorCredito);
            // Opening 120 with debits 50 and credits 20 gives 150.
            saldoFinal.ValorSaldo = saldoInicialLocal.ValorSaldo + saldoFinal.ValorDebito - saldoFinal.ValorCredito;
            razao.Partidas.Remove(saldoFinal);
            razao.Partidas.Add(saldoFinal);
        }

        private void calculaSaldosDosDetalhes(RazaoIRPFBO razao)
        {
            // Skips index 0, which already holds the opening balance, and the last row, which
            // holds the totals. With opening 120, a 50 debit gives 170, then a 20 credit gives
            // 150, matching the final balance.
            for (int i = 1; i < razao.Partidas.Count() - 1; i++)
            {
                var razaoAnterior = razao.Partidas[i - 1];
                var razaoCorrente = razao.Partidas[i];

                razaoCorrente.ValorSaldo = razaoAnterior.ValorSaldo + (razaoCorrente.ValorDebito ?? 0) - (razaoCorrente.ValorCredito ?? 0);
            }
        }
    }
}
