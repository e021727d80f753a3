/*
 * Lists cash entries from the ViewLancamentoCaixa view for a set of companies within a date range.
 * It takes its db from WorkingUnit, since it has no DAO base class.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.view;
using System;

namespace BusinessObjects.dao
{
    public class ViewLancamentoCaixaDAO
    {
        /// <returns>Lista de lançamentos de caixa.</returns>
        public List<ViewLancamentoCaixa> Lista(List<int> idsEmpresas, DateTime dataInicial, DateTime dataFinal, int idContaTransitoria)
        {
            AppDataContext db = WorkingUnit.GetDb();
            // Both date bounds are inclusive, and entries on the given transitory account are left
            // out. Rows are ordered by reference date, then by movement, then by accounting entry.
            var resultado = db.GetTable<ViewLancamentoCaixa>()
                .Where(lancamento =>
                    idsEmpresas.Contains(lancamento.IdEmpresa)
                    && lancamento.DataReferencia >= dataInicial
                    && lancamento.DataReferencia <= dataFinal
                    && lancamento.IdContaContabil != idContaTransitoria)
                .OrderBy(lancamento => lancamento.DataReferencia)
                .ThenBy(lancamento => lancamento.IdMovimentacao)
                .ThenBy(lancamento => lancamento.IdLancamentoContabil);

            return resultado.ToList<ViewLancamentoCaixa>();
        }
    }
}
