/*
 * Builds the IRPF journal query by joining each entry line to its entry and its account, filtering
 * by the entry's company and reference date, and projecting a journal row. The query is returned
 * unexecuted, so the caller decides when it runs.
 */
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class LivroDiarioIRPFBuilder
    {
        /// <summary>
        /// The IRPF entry lines of the chosen companies in the period (both dates inclusive), each
        /// with its account and its value on the debit or the credit side.
        /// </summary>
        private IQueryable<LivroDiarioIRPFDTO.Partida> recuperaPartidas(FiltroDoLivroDiarioIRPFDTO filtro)
        {
            // Only the day part of each filter date is used, so both bounds sit at midnight and
            // any time typed into the filter is ignored.
            var dataInicial = filtro.DataInicial.Date;
            var dataFinal = filtro.DataFinal.Date;
            return from partida in Db.GetTable<PartidaIRPFEntity>()
                   join lancamento in Db.GetTable<LancamentoIRPFEntity>() on partida.IdLancamento equals lancamento.Id
                   join conta in Db.GetTable<ContaIRPFEntity>() on partida.IdContaIRPF equals conta.Id
                   where filtro.IdsEmpresas.Contains(lancamento.IdEmpresa)
                      && lancamento.DataReferencia >= dataInicial
                      && lancamento.DataReferencia <= dataFinal
                   select new LivroDiarioIRPFDTO.Partida
                   {
                       // A line's own history wins over the entry's. A line whose nature is
                       // neither DEBITO nor CREDITO gets both values null.
                       Data = lancamento.DataReferencia,
                       IdLancamentoBaixa = lancamento.Id,
                       CodigoReduzido = conta.CodigoReduzido,
                       NomeDaConta = conta.Nome,
                       Historico = partida.Historico ?? lancamento.Historico,
                       ValorDebito = partida.Natureza == "DEBITO" ? (decimal?)partida.Valor : null,
                       ValorCredito = partida.Natureza == "CREDITO" ? (decimal?)partida.Valor : null
                   };
        }
    }
}
