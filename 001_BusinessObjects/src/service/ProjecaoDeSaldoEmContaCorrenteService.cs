/*
 * Projects the balance of one current account up to a reference date, using LINQ to SQL queries
 * against the data context from WorkingUnit.GetDb(). The current balance is the signed sum of
 * movements due today or earlier. The future movement is the signed sum of movements due after
 * today up to the reference date, minus the authorized items of payment authorizations in the same
 * window, leaving out the authorization whose Id is idAutorizacaoADesconsiderar. For example,
 * future movements of 500 and authorized items of 200 give 300.
 */
using System;
using System.Linq;
using Domain.dto;
using Domain.entity;
using BusinessObjects.dataContext;
using System.Data.Linq;

namespace BusinessObjects.service
{
    public class ProjecaoDeSaldoEmContaCorrenteService
    {
        /// <summary>
        /// Taken once when the service is built; every query of this instance uses this context.
        /// </summary>
        private readonly AppDataContext Db = WorkingUnit.GetDb();

        public ProjecaoDeSaldoEmContaCorrenteDTO ProjetaSaldo(DateTime dataDeReferencia, int idContaCorrente,int idAutorizacaoADesconsiderar)
        {
            var projecao = new ProjecaoDeSaldoEmContaCorrenteDTO();
            projecao.DataDeReferencia = dataDeReferencia;
            projecao.IdContaCorrente = idContaCorrente;

            projecao.ValorDoSaldoAtual =
                (from movimentacao in Db.GetTable<MovimentacaoFinanceira>()
                 where movimentacao.IdContaCorrente == idContaCorrente &&
                 movimentacao.DataVencimento <= DateTime.Today
                 select
                 new
                 {
                     // ENTRADA counts as positive and any other Natureza as negative; for example,
                     // an ENTRADA of 100 and another movement of 30 sum to 70.
                     Valor = movimentacao.Natureza == "ENTRADA" ? movimentacao.Valor : -movimentacao.Valor
                 }
                 ).Sum(m => (decimal?)m.Valor) ?? 0;
            
            var movimentacoesAVencerNoIntervaloSelecionado =
                (from movimentacao in Db.GetTable<MovimentacaoFinanceira>()
                 where movimentacao.IdContaCorrente == idContaCorrente &&
                 movimentacao.DataVencimento > DateTime.Today &&
                 movimentacao.DataVencimento <= dataDeReferencia
                 select
                 new
                 {
                     Valor = movimentacao.Natureza == "ENTRADA" ? movimentacao.Valor : -movimentacao.Valor
                 });

            // Any exception here, including the one LINQ to SQL raises when no rows are summed
            // into a non-nullable type, leaves the future value at 0.
            try
            {
                projecao.ValorDaMovimentacaoFutura = movimentacoesAVencerNoIntervaloSelecionado.Sum(m => m.Valor);
            }
            catch (Exception)
            {
                projecao.ValorDaMovimentacaoFutura = 0;
            }
            
            // Every authorized item of each authorization dated after today and up to the reference
            // date is an outflow, so it is subtracted; those dated today or earlier are paid and in
            // the current balance.
            var projecaoDaAutirizacao =
                (from autorizacao in
                     Db.GetTable<AutorizacaoDePagamentoEntity>()
                     join item in Db.GetTable<ItemDeAutorizacaoDePagamentoEntity>()
                     on autorizacao.Id equals item.IdAutorizacao
                 where
                     autorizacao.DataDeReferencia > DateTime.Today &&
                     autorizacao.DataDeReferencia <= dataDeReferencia &&
                     autorizacao.IdContaCorrente == idContaCorrente &&
                     autorizacao.Id != idAutorizacaoADesconsiderar 
                 select item.ValorAutorizado);

            // If this sum throws, the future value keeps the movement total computed above.
            try
            {
                projecao.ValorDaMovimentacaoFutura -= projecaoDaAutirizacao.Sum();
            }
            catch (Exception)
            {
                projecao.ValorDaMovimentacaoFutura = projecao.ValorDaMovimentacaoFutura;
            }

            return projecao;
        }
    }
}
