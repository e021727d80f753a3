/*
 * Turns a query of accrual adjustment entities into AjusteDeCompetencia objects with the names of
 * their company, ledger account and business unit. Results are sorted by original reference date
 * and then by id. Other methods of the class pass in a filtered base query.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class AjusteDeCompetenciaRepository
    {
        /// <summary>
        /// Each name is a FirstOrDefault subquery, so a missing company or account gives a null
        /// name rather than dropping the row. Id breaks ties between equal dates.
        /// </summary>
        private List<AjusteDeCompetencia> montaAjustes(IQueryable<AjusteDeCompetenciaEntity> queryBase)
        {
            // Names are read with subqueries so that an adjustment without a business unit is kept.
            var query = from ajuste in queryBase.OrderBy(a => a.DataDeReferenciaOriginal).ThenBy(a => a.Id)
                        select new AjusteDeCompetencia
                        {
                            Id = ajuste.Id,
                            TimeStamp = ajuste.TimeStamp,
                            IdEmpresa = ajuste.IdEmpresa,
                            NomeDaEmpresa = Db.GetTable<Empresa>().Where(e => e.Id == ajuste.IdEmpresa).Select(e => e.Nome).FirstOrDefault(),
                            IdContaContabil = ajuste.IdContaContabil,
                            NomeDaContaContabil = Db.GetTable<ContaContabil>().Where(c => c.Id == ajuste.IdContaContabil).Select(c => c.Nome).FirstOrDefault(),
                            IdUnidadeDeNegocio = ajuste.IdUnidadeDeNegocio,
                            NomeDaUnidadeDeNegocio = Db.GetTable<UnidadeDeNegocio>().Where(u => u.Id == ajuste.IdUnidadeDeNegocio).Select(u => u.Nome).FirstOrDefault(),
                            Valor = ajuste.Valor,
                            DataDeReferenciaOriginal = ajuste.DataDeReferenciaOriginal,
                            DataDeReferenciaAjustada = ajuste.DataDeReferenciaAjustada,
                            NumeroDocumento = ajuste.NumeroDocumento,
                            IdLancamento = ajuste.IdLancamento,
                            Observacoes = ajuste.Observacoes
                        };
            // The query runs once, here.
            return query.ToList();
        }
    }
}
