/*
 * Builds the detail rows of a client/supplier ledger from the accounting entry lines posted
 * against that client or supplier. The company, date, forecast and account-group switches of the
 * filter are applied in the database query. The loaded rows are then turned into ledger details in
 * memory, where the entry id is formatted and the client or supplier name is taken from the filter
 * rather than the database.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using BusinessObjects.dataContext;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.builder
{
    public partial class RazaoDeClienteFornecedorBuilder
    {
        /// <summary>
        /// One row per entry line of the client/supplier in the chosen companies and period
        /// (each date only when enabled), with the same forecast and advance-account rules as the
        /// opening balance; in date and entry order. The rows are appended after the two summary
        /// rows; calculaSaldoFinal moves the closing row back to the end.
        /// </summary>
        private void carregaDetalhes(RazaoDeClienteFornecedor razao, FiltroDoRazaoDeClienteFornecedor filtro, List<int> idsContasDeAdiantamento)
        {
            var db = WorkingUnit.GetDb();
            var idsEmpresas = filtro.Empresas.SelectedIds();
            var dataInicial = filtro.DataInicial.Date;
            // The final bound is midnight after the final day, tested with <, so lines dated at
            // any time on the final day are included.
            var dataFinal = filtro.DataFinal.Date.AddDays(1);

            // The two account switches work together. With both on, every account is read. With
            // only IncluirAdiantamentos on, only the advance accounts are read, and with only
            // IncluirOutrasContas on, only the other accounts. With both off, no line passes.
            var query = from partida in db.GetTable<PartidaContabil>()
                        join lancamento in db.GetTable<LancamentoContabil>() on partida.IdLancamento equals lancamento.Id
                        join conta in db.GetTable<ContaContabil>() on partida.IdContaContabil equals conta.Id
                        where idsEmpresas.Contains(partida.IdEmpresa)
                           && partida.IdClienteFornecedor == filtro.IdClienteFornecedor
                           && (!filtro.ContemDataInicial || partida.DataReferencia >= dataInicial)
                           && (!filtro.ContemDataFinal || partida.DataReferencia < dataFinal)
                           && (filtro.IncluirPrevisoes || !partida.IsPrevisao)
                           && (filtro.IncluirAdiantamentos || !idsContasDeAdiantamento.Contains(partida.IdContaContabil))
                           && (filtro.IncluirOutrasContas || idsContasDeAdiantamento.Contains(partida.IdContaContabil))
                        orderby partida.DataReferencia, partida.IdLancamento, partida.Id
                        select new
                        {
                            // Only plain columns are selected here; the formatting below runs on
                            // the rows after ToList has loaded them.
                            partida.Id,
                            partida.IdLancamento,
                            partida.DataReferencia,
                            partida.IdContaContabil,
                            conta.CodigoReduzido,
                            Historico = partida.Historico ?? lancamento.Historico,
                            lancamento.NumeroDocumento,
                            partida.IdEmpresa,
                            partida.Natureza,
                            partida.Valor
                        };

            foreach (var p in query.ToList())
            {
                // A line with a nature other than DEBITO or CREDITO gets neither value, so it adds
                // to neither column.
                razao.Details.Add(new RazaoDeClienteFornecedor.Detail
                {
                    IdPartida = p.Id,
                    IdMovimentacao = p.IdLancamento.Formatted("#"),
                    Data = p.DataReferencia,
                    IdContaContabil = p.IdContaContabil,
                    CodigoReduzido = p.CodigoReduzido,
                    Descricao = p.Historico,
                    Documento = p.NumeroDocumento,
                    IdEmpresa = p.IdEmpresa,
                    FavorecidoSacado = filtro.NomeDoClienteFornecedor,
                    ValorDebito = p.Natureza == "DEBITO" ? p.Valor : (decimal?)null,
                    ValorCredito = p.Natureza == "CREDITO" ? p.Valor : (decimal?)null
                });
            }
        }
    }
}
