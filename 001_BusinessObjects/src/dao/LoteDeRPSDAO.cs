/*
 * Reads and saves RPS lots (LoteDeRPS) through the LINQ to SQL context `db` inherited from the DAO
 * base. Every read builds a query and passes it to join, which pairs each lot with its Empresa row
 * and copies the company name onto the lot. Salva either inserts a new lot under an Id it computes
 * itself or submits changes to an existing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;

using Domain.entity;

namespace BusinessObjects.dao
{
    public class LoteDeRPSDAO : DAO<LoteDeRPS>
    {
        /// <summary>
        /// Returns every lot that has a matching Empresa row; lots whose IdEmpresa matches no
        /// company are dropped by the inner join.
        /// </summary>
        public List<LoteDeRPS> Lista()
        {
            Table<LoteDeRPS> tabela = db.GetTable<LoteDeRPS>();
            var query = from lote in tabela
                        select lote;

            return join(query).ToList();
        }

        public List<LoteDeRPS> Lista(DateTime dataInicial, DateTime dataFinal)
        {
            // Moves the end bound to 23:59:59 of its own day so lots received at any time on the
            // final day still match; dataInicial keeps whatever time of day it carries.
            dataFinal = new DateTime(dataFinal.Year, dataFinal.Month, dataFinal.Day, 23, 59, 59);

            var query = from lote in db.GetTable<LoteDeRPS>()
                        where
                            lote.DataRecebimento >= dataInicial &&
                            lote.DataRecebimento <= dataFinal
                        select lote;

            return join(query).ToList();
        }

        public LoteDeRPS Consulta(int idLote)
        {
            var query = from lote in db.GetTable<LoteDeRPS>()
                        where lote.Id.Equals(idLote)
                        select lote;

            // Null when no lot has this Id or when the lot's company row is missing.
            return join(query).FirstOrDefault();
        }

        public LoteDeRPS Salva(LoteDeRPS lote)
        {
            // An Id of 0 marks a lot that has not been stored yet.
            if (lote.Id == 0)
            {
                // With stored Ids 3 and 7 the new lot gets 8.
                lote.Id = maxId();
                db.GetTable<LoteDeRPS>().InsertOnSubmit(lote);
                db.SubmitChanges();
            }
            else
            {
                if (!IsAttached(lote))
                {
                    // Passing true attaches the lot as modified, so SubmitChanges writes its
                    // current values.
                    db.GetTable<LoteDeRPS>().Attach(lote, true);
                }
                db.SubmitChanges();
            }

            // The same instance is returned, now carrying its Id if it was inserted.
            return lote;
        }

        /// <summary>
        /// Returns one above the highest stored Id, or 1 when the table is empty; the ordered query
        /// is sent to the database twice.
        /// </summary>
        private int maxId()
        {
            var query = from l in db.GetTable<LoteDeRPS>()
                        orderby l.Id descending
                        select l;

            if (query.FirstOrDefault() != null)
            {
                return query.First().Id + 1;
            }

            return 1;
        }

        private List<LoteDeRPS> join(IQueryable<LoteDeRPS> lotes)
        {
            IQueryable<LoteDeRPS> q = lotes;
            IQueryable<Empresa> r = db.Empresas;

            var query = from lote in q
                        join empresa in r on lote.IdEmpresa equals empresa.Id
                        select new
                        {
                            lote, empresa
                        };

            var lista = new List<LoteDeRPS>();
            // The joined query executes here, and each lot gets NomeDaEmpresa from its company
            // before being collected.
            foreach (var item in query)
            {
                item.lote.NomeDaEmpresa = item.empresa.Nome;
                lista.Add(item.lote);
            }

            return lista;
        }
    }
}
