using Domain.entity;
using BusinessObjects.dao;
using System.Collections.Generic;
using System;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using BusinessObjects.dataContext;

namespace BusinessObjects.manager
{
    public class PagamentoDeServicosManager
    {
        /// <summary>
        /// Salva os pagamentos de serviço realizados
        /// </summary>
        /// <param name="idsOrdens">Ids das ordens de serviço para as quais o pagamento deve ser salvo</param>
        public void Salva(IEnumerable<int> idsOrdens, DateTime dataLiquidacao)
        {
            var db = WorkingUnit.GetDb();

            // The id list is turned into a SQL IN clause, so an empty list matches no orders and
            // nothing is updated.
            var ordens = from i in db.GetTable<OrdemDeServico>()
                         where idsOrdens.Contains(i.Id)
                         select i;

            foreach (var ordem in ordens)
            {
                // Every matched order gets the same settlement date, and an order that already has
                // one is overwritten.
                ordem.DataLiquidacao = dataLiquidacao;
            }

            // Only orders loaded through this data context are tracked, so the changes must be
            // submitted on that same context.
            db.SubmitChanges();
        }
    }
}
