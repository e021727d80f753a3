/*
 * Reads, saves and deletes accounting entries through the LINQ to SQL context that each method
 * gets from WorkingUnit.GetDb(). Queries filter by origin and origin id, by company and date
 * range, or by id. All of them except ListaRateios then pass through the private join, which
 * copies the company name and formatted agricultural year onto each entry. Save and delete methods
 * choose between insert, attach and delete from the entry's Id (0 means new) and, in most of them,
 * from whether the context already tracks the entry. Every write ends with its own SubmitChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Linq;
using Domain.entity;
using BusinessObjects.dao;
using BusinessObjects.dataContext;

namespace BusinessObjects.dao
{
    public class LancamentoContabilDAO : GenericDAO<LancamentoContabil>
    {
        public List<LancamentoContabil> Lista(string origem, int idOrigem)
        {
            var db = WorkingUnit.GetDb();
            IEnumerable<LancamentoContabil> lancamentos;

            // When the context holds a cache of entries, the filter runs in memory on that cache
            // instead of querying the table; AsQueryable below lets join take either source.
            if (db.LancamentosContabeisCache == null)
            {
                var sql = db.LancamentosContabeis
                    .Where(lancamento => lancamento.Origem == origem && lancamento.IdOrigem == idOrigem);

                lancamentos = sql;
            }
            else
            {
                lancamentos = db.LancamentosContabeisCache
                    .Where(lancamento => lancamento.Origem == origem && lancamento.IdOrigem == idOrigem);
            }

            return join(lancamentos.AsQueryable()).ToList();
        }

        public List<LancamentoContabil> Lista(string origem, List<int> idsOrigens)
        {
            var db = WorkingUnit.GetDb();
            // Contains on the id list becomes an IN test, so an empty list matches no entry.
            var sql = db.LancamentosContabeis
                .Where(lancamento => lancamento.Origem == origem && idsOrigens.Contains(lancamento.IdOrigem));

            return join(sql).ToList();
        }

        public List<LancamentoContabil> Lista(int idEmpresa, DateTime dataInicial, DateTime dataFinal)
        {
            var db = WorkingUnit.GetDb();
            var sql = db.LancamentosContabeis
                .Where(lancamento => lancamento.IdEmpresa == idEmpresa &&
                                     lancamento.DataReferencia >= dataInicial &&
                                     lancamento.DataReferencia <= dataFinal);

            return join(sql);
        }

        public List<LancamentoContabil> ListaRateios(int idOrigem)
        {
            var db = WorkingUnit.GetDb();
            // These entries skip join, so their company and year names stay unfilled.
            var sql = db.LancamentosContabeis.Where(lancamento => lancamento.Origem == "Rateio" && lancamento.IdOrigem == idOrigem);

            return sql.ToList();
        }

        public LancamentoContabil Consulta(string origem, int idOrigem)
        {
            var db = WorkingUnit.GetDb();
            // If several entries share the origin, the descending Id order decides which one
            // FirstOrDefault returns; it returns null when none match or none survive join.
            var sql = db.LancamentosContabeis
                .Where(lancamento => lancamento.Origem == origem && lancamento.IdOrigem == idOrigem)
                .OrderByDescending(lancamento => lancamento.Id);

            return join(sql).FirstOrDefault();
        }

        public LancamentoContabil Consulta(int id)
        {
            var db = WorkingUnit.GetDb();
            var sql = db.LancamentosContabeis.Where(lancamento => lancamento.Id == id);

            return join(sql).FirstOrDefault();
        }

        public LancamentoContabil Salva(LancamentoContabil lancamento)
        {
            var db = WorkingUnit.GetDb();

            // Id 0 means the entry is new and is inserted. An untracked existing entry is attached
            // as modified. An entry the context already tracks needs no call before SubmitChanges.
            if (lancamento.Id == 0)
            {
                db.GetTable<LancamentoContabil>().InsertOnSubmit(lancamento);
            }
            else if (db.GetTable<LancamentoContabil>().GetOriginalEntityState(lancamento) == null)
            {
                db.GetTable<LancamentoContabil>().Attach(lancamento, true);
            }

            db.SubmitChanges();
            return lancamento;
        }

        public void Salva(List<LancamentoContabil> lancamentos)
        {
            var db = WorkingUnit.GetDb();

            // An entry marked DELETED with Id 0 was never stored, so it is skipped. Entries that
            // are neither deleted nor new are attached as modified without the tracking check the
            // single-entry Salva makes. All changes go to the database in one SubmitChanges.
            foreach (var lancamento in lancamentos)
            {
                if (lancamento.State == Domain.type.State.DELETED)
                {
                    if (lancamento.Id > 0)
                        db.GetTable<LancamentoContabil>().DeleteOnSubmit(lancamento);
                }
                else if (lancamento.Id == 0)
                    db.GetTable<LancamentoContabil>().InsertOnSubmit(lancamento);
                else db.GetTable<LancamentoContabil>().Attach(lancamento, true);
            }

            db.SubmitChanges();
        }

        public void Exclui(LancamentoContabil lancamento)
        {
            var db = WorkingUnit.GetDb();

            // DeleteOnSubmit needs a tracked entity, so a detached entry is first attached
            // unchanged.
            if (db.GetTable<LancamentoContabil>().GetOriginalEntityState(lancamento) == null)
            {
                db.GetTable<LancamentoContabil>().Attach(lancamento);
            }
            db.GetTable<LancamentoContabil>().DeleteOnSubmit(lancamento);
            db.SubmitChanges();
        }

        public void Exclui(string origem, int idOrigem)
        {
            var db = WorkingUnit.GetDb();
            // Only the one entry Consulta picks is deleted; if there is none, nothing happens.
            var lancamento = Consulta(origem, idOrigem);

            if (lancamento == null)
                return;

            if (db.GetTable<LancamentoContabil>().GetOriginalEntityState(lancamento) == null)
                db.GetTable<LancamentoContabil>().Attach(lancamento);

            db.GetTable<LancamentoContabil>().DeleteOnSubmit(lancamento);
            db.SubmitChanges();
        }

        private List<LancamentoContabil> join(IQueryable<LancamentoContabil> lancamentos)
        {
            var db = WorkingUnit.GetDb();
            var list = new List<LancamentoContabil>();

            // These are inner joins, so an entry whose company or agricultural year has no
            // matching row is left out of the result.
            var sql = from lancamento in lancamentos
                      join empresa in db.Empresas on lancamento.IdEmpresa equals empresa.Id
                      join anoAgricola in db.GetTable<AnoAgricola>() on lancamento.IdAnoAgricola equals anoAgricola.Id
                      select new { lancamento, NomeDaEmpresa = empresa.Nome, NomeDoAnoAgricola = anoAgricola.AnoFormatado };

            // Enumerating runs the query, and the looked-up names are written onto the returned
            // entity objects themselves.
            foreach (var item in sql)
            {
                item.lancamento.NomeDaEmpresa = item.NomeDaEmpresa;
                item.lancamento.NomeDoAnoAgricola = item.NomeDoAnoAgricola;
                list.Add(item.lancamento);
            }

            return list;
        }
    }
}
