/*
 * Loads the bank-account movements due in the report period and splices them into the report rows
 * already built. Each movement is joined to its current account and to the company that owns that
 * account, which is shown as the holder.
 */
using System.Linq;
using Domain.dto;
using Domain.entity;
using BusinessObjects.dataContext;

namespace BusinessObjects.builder
{
    public partial class RelatorioConsolidadoMovimentacaoFinanceiraBuilder
    {
        /// <summary>
        /// The movements due in the period (both days inclusive) of the selected accounts (every
        /// account when none is selected), in due date order, inserted between the opening row
        /// and the totals row, which carregaSaldoFinal later moves to the end.
        /// </summary>
        private void carregaLancamentosDoPeriodo()
        {
            var db = WorkingUnit.GetDb();
            var dataInicial = filtro.DataInicial.Date;
            var dataFinal = filtro.DataFinal.Date;
            // The ids are read from the Selected flags at the moment of the call and copied into a
            // list, so later changes to the selection do not affect this query.
            var idsContas = filtro.Contas.Where(c => c.Selected).Select(c => c.Id).ToList();

            var query = from movimentacao in db.GetTable<MovimentacaoFinanceira>()
                        join conta in db.ContasCorrentes on movimentacao.IdContaCorrente equals conta.Id
                        join empresa in db.Empresas on conta.IdEmpresa equals empresa.Id
                        where movimentacao.DataVencimento >= dataInicial
                           && movimentacao.DataVencimento <= dataFinal
                           && (idsContas.Count == 0 || idsContas.Contains(movimentacao.IdContaCorrente))
                        orderby movimentacao.DataVencimento, movimentacao.Id
                        select new RelatorioConsolidadoMovimentacaoFinanceiraDTO.Detail
                        {
                            // Movements whose nature is neither ENTRADA nor SAIDA get both values
                            // null and add to neither column.
                            IdMovimentacao = movimentacao.Id,
                            IdContaCorrente = conta.Id,
                            DataEmissao = movimentacao.Data,
                            DataVencimento = movimentacao.DataVencimento,
                            ContaCorrente = conta.Nome,
                            Titular = empresa.Nome,
                            DePara = movimentacao.NomeFavorecido,
                            Descricao = movimentacao.Descricao,
                            Documento = movimentacao.NumeroDoDocumento,
                            ValorEntrada = movimentacao.Natureza == "ENTRADA" ? (decimal?)movimentacao.Valor : null,
                            ValorSaida = movimentacao.Natureza == "SAIDA" ? (decimal?)movimentacao.Valor : null
                        };

            // The list must already contain an IsSaldo row. Without one, FirstOrDefault yields
            // null, IndexOf returns -1 and there is no valid position to insert at.
            var saldoFinal = relatorio.Details.FirstOrDefault(c => c.IsSaldo);
            relatorio.Details.InsertRange(relatorio.Details.IndexOf(saldoFinal), query.ToList());
        }
    }
}
