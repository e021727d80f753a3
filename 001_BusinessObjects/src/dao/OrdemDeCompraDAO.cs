using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.view;
using BusinessObjects.dataContext;

namespace BusinessObjects.dao
{
    public class OrdemDeCompraDAO : GenericDAO<OrdemDeCompra>
    {
        /// <summary>
        /// Lista as OrdensDeCompra com os ids informados.
        /// </summary>
        public List<OrdemDeCompra> Lista(IEnumerable<int> idsOrdens)
        {
            var db = WorkingUnit.GetDb();

            // An empty id list gives an empty result; LINQ to SQL turns Contains into a SQL IN
            // list, so a very large id set makes one very large query.
            var query = (from ordem in db.OrdensDeCompra
                         where idsOrdens.Contains(ordem.Id)
                         orderby ordem.Id
                         select ordem);

            return join(query);
        }

        /// <summary>
        /// Lista todas as Ordens com saldo a receber em moeda estrangeira.
        /// </summary>
        /// <param name="idMoeda">Id de Moeda Estrangeira.</param>
        public List<OrdemDeCompra> ListaOrdensEmMoedaEstrangeiraComSaldoAReceber(int idMoeda)
        {
            var db = WorkingUnit.GetDb();

            var saldos = db.GetTable<View_SaldoDeOrdemDeCompra>();

            // An order counts as open only while received quantity is strictly below ordered
            // quantity; a fully received order drops out.
            var ordensComSaldo = from saldo in saldos
                                 where saldo.QuantidadeRecebida < saldo.QuantidadeOrdem
                                 select saldo.IdOrdem;

            // Distinct keeps the join below from returning the same order once per balance row of
            // that order.
            ordensComSaldo = ordensComSaldo.Distinct().AsQueryable();

            var result = from ordem in db.OrdensDeCompra
                         join ordemComSaldo in ordensComSaldo
                         on ordem.Id equals ordemComSaldo
                         where ordem.IdMoeda == idMoeda
                         select ordem;

            return result.ToList();
        }

        /// <summary>
        /// Consulta a ultima ordem da empresa.
        /// </summary>
        public OrdemDeCompra ConsultaUltimaOrdem(int idEmpresa)
        {
            var db = WorkingUnit.GetDb();

            var query = from ordem in db.OrdensDeCompra
                        where ordem.IdEmpresa == idEmpresa
                        orderby ordem.Id descending
                        select ordem;

            // Orders are taken by highest Id, not by date; returns null when the company has no
            // orders.
            return query.Take(1).FirstOrDefault();
        }
    }
}
