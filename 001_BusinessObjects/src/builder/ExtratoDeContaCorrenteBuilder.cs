/*
 * Builds a checking-account statement for one account and period. The filter dates are cut to
 * whole days, and movements are loaded either as one flat list or grouped under each balance
 * reconciliation in the period. An opening-balance line is then inserted at the top and a
 * closing-balance line is appended at the end. In grouped mode the opening balance sums movements
 * reconciled before the period's first reconciliation; otherwise it sums every movement due before
 * the start date. All helpers read and write the single extrato field, so they only work inside a
 * MontaExtrato call and in the order it uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.bo;
using Domain.dto;
using BusinessObjects.repository;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class ExtratoDeContaCorrenteBuilder : BuilderBase
    {
        /// <summary>
        /// Statement under construction; each MontaExtrato call replaces it, and every private
        /// helper reads or fills it.
        /// </summary>
        private ExtratoDeContaCorrente extrato;

        public ExtratoDeContaCorrente MontaExtrato(FiltroDoExtratoDeContaCorrente filtro)
        {
            extrato = new ExtratoDeContaCorrente();

            extrato.Filtro = filtro;
            // Times are dropped so that date comparisons cover whole days.
            extrato.Filtro.DataInicial = extrato.Filtro.DataInicial.Date;
            extrato.Filtro.DataFinal = extrato.Filtro.DataFinal.Date;
            extrato.Movimentacoes = new BindingList<MovimentacaoFinanceira>();

            if (filtro.AgruparPorConciliacao)
            {
                // Reconciliations come ordered by Id, and that order drives both the grouping
                // below and the minimum Id used for the opening balance.
                var conciliacoes = recuperaConciliacoes();
                var idsConciliacoes = (from c in conciliacoes select c.Id).ToList();

                var movimentacoes = recuperaMovimentacoes(idsConciliacoes);

                // Reconciled groups are added before unreconciled movements, so the statement
                // lists reconciliations first.
                carregaMovimentacoesConciliadas(movimentacoes, conciliacoes);
                carregaMovimentacoesNaoConciliadas(movimentacoes);

                // The opening line is built only after movements are loaded, because
                // carregaSaldoInicial may take its date from the first movement before inserting
                // itself at position 0.
                var saldoInicial = calculaSaldoInicial(idsConciliacoes);
                carregaSaldoInicial(saldoInicial);
            }
            else
            {
                extrato.Movimentacoes =
                    new BindingList<MovimentacaoFinanceira>(recuperaMovimentacoes());

                var saldoInicial = calculaSaldoInicial();
                carregaSaldoInicial(saldoInicial);
            }

            carregaSaldoFinal();
            carregaDescricaoDaConta();
            // Period text uses a two-digit-year day/month/year format, with the two dates joined
            // by " a ".
            extrato.Periodo = string.Format("{0} a {1}", extrato.Filtro.DataInicial.ToString("dd/MM/yy"),        extrato.Filtro.DataFinal.ToString("dd/MM/yy"));

            return extrato;
        }

        private void carregaDescricaoDaConta()
        {
            // Copies the name, type, company id and company name from the account record onto the
            // statement.
            ContaCorrenteBO conta = new ContaCorrenteRepository().ConsultaConta(extrato.Filtro.IdConta);
            extrato.DescricaoDaConta = conta.Nome;
            extrato.TipoDeConta = conta.TipoDeConta;
            extrato.IdEmpresa = conta.IdEmpresa;
            extrato.NomeDoTitular = conta.NomeDaEmpresa;
        }

        private List<ConciliacaoDeSaldo> recuperaConciliacoes()
        {
            // The start date and the whole end day bound this query.
            var fimDoPeriodo = extrato.Filtro.DataFinal.AddDays(1);
            return Db.GetTable<ConciliacaoDeSaldo>()
                     .Where(conciliacao => conciliacao.IdContaCorrente == extrato.Filtro.IdConta &&
                                           conciliacao.Data >= extrato.Filtro.DataInicial &&
                                           conciliacao.Data < fimDoPeriodo)
                     .OrderBy(conciliacao => conciliacao.Id)
                     .ToList();
        }

        private void carregaMovimentacoesConciliadas(List<MovimentacaoFinanceira> movimentacoes, List<ConciliacaoDeSaldo> conciliacoes)
        {
            // Movements are grouped by reconciliation Id, and each group is sorted by due date,
            // then Id. Indexing the lookup with an Id that has no movements yields an empty
            // sequence, so that reconciliation gets only its summary line.
            var movimentacoesConciliadas = (from m in movimentacoes
                                            where m.IdConciliacaoDeSaldo.HasValue
                                            orderby m.DataVencimento, m.Id
                                            select m)
                                            .ToLookup(m => m.IdConciliacaoDeSaldo.Value);

            foreach (var conciliacao in conciliacoes)
            {
                foreach (var movimentacao in movimentacoesConciliadas[conciliacao.Id])
                {
                    extrato.Movimentacoes.Add(movimentacao);
                }

                // Synthetic summary line that closes each group. It carries the reconciliation
                // balance in ValorSaldo, and a zero or negative balance is marked SAIDA.
                var movimentacaoConciliacao = new MovimentacaoFinanceira();
                movimentacaoConciliacao.Data = conciliacao.Data.Value;
                movimentacaoConciliacao.DataVencimento = conciliacao.Data.Value;
                // The Id is formatted with the current culture's group separator, so 1234 becomes
                // 1,234 or 1.234.
                movimentacaoConciliacao.Descricao = string.Format("CONCILIAÇÃO NÚMERO {0}", conciliacao.Id.ToString("#,##0"));
                movimentacaoConciliacao.IsConciliacao = true;
                movimentacaoConciliacao.Situacao = "N";
                movimentacaoConciliacao.ValorSaldo = conciliacao.Saldo;
                movimentacaoConciliacao.Natureza = conciliacao.Saldo > 0 ? "ENTRADA" : "SAIDA";
                movimentacaoConciliacao.IdConciliacaoDeSaldo = conciliacao.Id;

                extrato.Movimentacoes.Add(movimentacaoConciliacao);
            }
        }

        private void carregaMovimentacoesNaoConciliadas(List<MovimentacaoFinanceira> movimentacoes)
        {
            // Unreconciled movements keep the same due-date-then-Id order as the reconciled
            // groups.
            var movimentacoesNaoConciliadas = (from m in movimentacoes
                                               where !m.IdConciliacaoDeSaldo.HasValue
                                               orderby m.DataVencimento, m.Id
                                               select m).ToList();

            foreach (var movimentacao in movimentacoesNaoConciliadas)
            {
                extrato.Movimentacoes.Add(movimentacao);                
            }
        }

        private decimal calculaSaldoInicial()
        {
            // ENTRADA adds Valor and any other nature subtracts it, so 100 in and 30 out give 70.
            // The nullable cast lets an empty set sum to null, which maps to 0.
            var saldoInicial = Db.GetTable<MovimentacaoFinanceira>()
                .Where(movimentacao => movimentacao.IdContaCorrente == extrato.Filtro.IdConta && movimentacao.DataVencimento < extrato.Filtro.DataInicial)
                .Select(movimentacao => movimentacao.Natureza == "ENTRADA" ? (decimal?)movimentacao.Valor : -movimentacao.Valor)
                .Sum();
            return saldoInicial.HasValue ? saldoInicial.Value : 0;
        }

        private decimal calculaSaldoInicial(List<int> idsConciliacoes)
        {
            // With no reconciliation in the period the limit is int.MaxValue, so every reconciled
            // movement of the account counts. With Ids 7 and 9, only movements reconciled under
            // Ids below 7 are summed; unreconciled movements never enter this balance.
            int minIdConciliacao = idsConciliacoes.Any() ? idsConciliacoes.Select(id => id).Min() : int.MaxValue;

            var saldoInicial = (from movimentacao in Db.GetTable<MovimentacaoFinanceira>()
                               where movimentacao.IdContaCorrente == extrato.Filtro.IdConta &&
                               movimentacao.IdConciliacaoDeSaldo != null &&
                               movimentacao.IdConciliacaoDeSaldo.Value < minIdConciliacao
                               select (movimentacao.Natureza == "ENTRADA" ? (decimal?)movimentacao.Valor : -movimentacao.Valor))
                .Sum();
            return saldoInicial.HasValue ? saldoInicial.Value : 0;
        }

        private void carregaSaldoInicial(decimal saldoInicial)
        {
            var lancamentoSaldoInicial = new MovimentacaoFinanceira();
            lancamentoSaldoInicial.Descricao = "SALDO INICIAL";
            lancamentoSaldoInicial.Natureza = "ENTRADA";
            lancamentoSaldoInicial.IsSaldo = true;
            // The date is the period start when reconciled items are included; otherwise it is the
            // first listed movement's date, or today when the list is empty.
            lancamentoSaldoInicial.Data =
                extrato.Filtro.IncluirReconciliados ?
                extrato.Filtro.DataInicial :
                extrato.Movimentacoes.Any() ?
                    extrato.Movimentacoes.First().Data : 
                    DateTime.Today; // nos casos onde não existem movimentacoes no periodo e nao queremos exibir as conciliacoes (apenas um saldo atual da conta)
            lancamentoSaldoInicial.DataVencimento = lancamentoSaldoInicial.Data;
            lancamentoSaldoInicial.ValorSaldo = saldoInicial;

            extrato.IncluiLancamento(0, lancamentoSaldoInicial);
        }

        private void carregaSaldoFinal()
        {
            // Closing line, dated at the period end and appended after every movement and summary
            // line.
            var saldoFinal = new MovimentacaoFinanceira();
            saldoFinal.Descricao = "SALDO FINAL";
            saldoFinal.Data = extrato.Filtro.DataFinal;
            saldoFinal.DataVencimento = extrato.Filtro.DataFinal;
            saldoFinal.Natureza = "ENTRADA";
            saldoFinal.IsSaldo = true;

            extrato.IncluiLancamento(saldoFinal);
        }
    }
}
