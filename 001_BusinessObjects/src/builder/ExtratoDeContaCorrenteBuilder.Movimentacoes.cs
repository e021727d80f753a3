using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class ExtratoDeContaCorrenteBuilder
    {
        /// <summary>
        /// Entries of the account due in the period (the dates apply only when FiltrarPorData is
        /// set); reconciled entries only when IncluirReconciliados is set. Ordered by due date and
        /// Id.
        /// </summary>
        private List<MovimentacaoFinanceira> recuperaMovimentacoes()
        {
            var filtro = extrato.Filtro;
            return Db.GetTable<MovimentacaoFinanceira>()
                     .Where(m => m.IdContaCorrente == filtro.IdConta
                              && (!filtro.FiltrarPorData || (m.DataVencimento >= filtro.DataInicial && m.DataVencimento <= filtro.DataFinal))
                              && (filtro.IncluirReconciliados || m.IdConciliacaoDeSaldo == null))
                     .OrderBy(m => m.DataVencimento)
                     .ThenBy(m => m.Id)
                     .ToList();
        }

        /// <summary>
        /// Entries of the account that belong to one of the listed reconciliations, plus the
        /// unreconciled ones (these bound by the period when FiltrarPorData is set).
        /// </summary>
        private List<MovimentacaoFinanceira> recuperaMovimentacoes(List<int> idsConciliacoes)
        {
            var filtro = extrato.Filtro;
            return Db.GetTable<MovimentacaoFinanceira>()
                     .Where(m => m.IdContaCorrente == filtro.IdConta
                              && ((m.IdConciliacaoDeSaldo != null && idsConciliacoes.Contains(m.IdConciliacaoDeSaldo.Value))
                                  || (m.IdConciliacaoDeSaldo == null
                                      && (!filtro.FiltrarPorData || (m.DataVencimento >= filtro.DataInicial && m.DataVencimento <= filtro.DataFinal)))))
                     .OrderBy(m => m.DataVencimento)
                     .ThenBy(m => m.Id)
                     .ToList();
        }
    }
}
