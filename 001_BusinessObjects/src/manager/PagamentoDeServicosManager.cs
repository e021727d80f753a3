using Domain.entity;
using BusinessObjects.dao;
using System.Collections.Generic;
using System;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using BusinessObjects.dataContext;
using Domain.view;

namespace BusinessObjects.manager
{
    public class PagamentoDeServicosManager
    {
        /// <summary>
        /// Lista os pagamentos de serviços: tipo "PENDENTES" traz os ainda não liquidados,
        /// "LIQUIDADOS" os já liquidados e qualquer outro valor traz todos.
        /// </summary>
        public IEnumerable<View_PagamentoDeServicos> Lista(string tipo)
        {
            var db = WorkingUnit.GetDb();

            IQueryable<View_PagamentoDeServicos> pagamentos = db.GetTable<View_PagamentoDeServicos>();

            if (tipo == "PENDENTES")
                pagamentos = pagamentos.Where(p => p.DataLiquidacao == null);
            else if (tipo == "LIQUIDADOS")
                pagamentos = pagamentos.Where(p => p.DataLiquidacao != null);

            return pagamentos.OrderBy(p => p.NomeFornecedor).ThenBy(p => p.IdOrdemDeServico).ToList();
        }

        /// <summary>
        /// Lista os pagamentos das ordens de serviço informadas
        /// </summary>
        public IEnumerable<View_PagamentoDeServicos> Lista(IEnumerable<int> idsOrdensDeServicos)
        {
            var db = WorkingUnit.GetDb();

            var pagamentos = from p in db.GetTable<View_PagamentoDeServicos>()
                             where idsOrdensDeServicos.Contains(p.IdOrdemDeServico)
                             orderby p.NomeFornecedor, p.IdOrdemDeServico
                             select p;

            return pagamentos.ToList();
        }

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
