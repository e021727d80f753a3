/*
 * Lists the OrdemDeServico rows whose Situacao is "Em Aberto" and whose Id does not appear in the
 * OrdemDeServicoDeRequisicaoDeMaterial table, then fills in NomeDaCultura and NomeDoOperador on
 * each one. ListaOrdensSemRequisicao builds the filtered, Id-ordered query and passes it to join.
 * join joins Cultura and Operador, runs the query and copies the two names onto the order objects.
 * Both steps read through the db context taken once when the DAO is constructed.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.dataContext;
using System.Data.Linq;

namespace BusinessObjects.dao
{
    public class OrdemDeServicoDAO : GenericDAO<OrdemDeServico>
    {

        /// <summary>
        /// Taken from WorkingUnit.GetDb() once, when the DAO is constructed, and used by both
        /// queries below.
        /// </summary>
        private readonly AppDataContext db = WorkingUnit.GetDb();

        public List<OrdemDeServico> ListaOrdensSemRequisicao()
        {
            // ToList runs this query at once, so the Ids are held in memory and the Contains below
            // goes to the database as a list of values rather than a subquery; an Id that appears
            // twice changes nothing.
            var idsOrdensJaUtilizadas = db.GetTable<OrdemDeServicoDeRequisicaoDeMaterial>().
                                    Select(ordemDeServicoDeRequisicao => ordemDeServicoDeRequisicao.IdOrdemDeServico).
                                    ToList();

            var ordens = from OrdemDeServico in db.GetTable<OrdemDeServico>()
                         where OrdemDeServico.Situacao == "Em Aberto" &&
                               !idsOrdensJaUtilizadas.Contains(OrdemDeServico.Id)
                         orderby OrdemDeServico.Id
                         select OrdemDeServico;

            return join(ordens);
        }

        private List<OrdemDeServico> join(IQueryable<OrdemDeServico> ordens)
        {
            // These are inner joins: an order whose IdCultura or IdOperador matches no Cultura or
            // Operador row is left out of the returned list.
            var ordensCompletas = from ordem in ordens
                                  join cultura in db.GetTable<Cultura>() on
                                    ordem.IdCultura equals cultura.Id
                                  join operador in db.GetTable<Operador>() on
                                    ordem.IdOperador equals operador.Id
                                  select new
                                  {
                                      ordem = ordem,
                                      cultura = cultura,
                                      operador = operador
                                  };

            List<OrdemDeServico> ordensCompletasRetornadas = new List<OrdemDeServico>();
            // Enumerating the query runs it. For example, an order with IdCultura 3 gets the Nome
            // of Cultura 3 as its NomeDaCultura.
            foreach (var ordemCompleta in ordensCompletas)
            {
                ordemCompleta.ordem.NomeDaCultura = ordemCompleta.cultura.Nome;
                ordemCompleta.ordem.NomeDoOperador = ordemCompleta.operador.Nome;
                ordensCompletasRetornadas.Add(ordemCompleta.ordem);
            }

            return ordensCompletasRetornadas;
        }

     }
}
