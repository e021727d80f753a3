/*
 * Reads field fixed costs of a budget version in three ways: by ledger account, by a budget filter
 * checked against the field's farm, crop and season, or all of them on a context the caller
 * passes. The first two take their context from WorkingUnit.GetDb.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class CustoFixoDeLavouraDAO : GenericDAO<CustoFixoDeLavoura>
    {
        public static IEnumerable<CustoFixoDeLavoura> GetCustos(int idVersao, int idContaContabil)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from custo in db.GetTable<CustoFixoDeLavoura>()
                        where custo.IdVersao == idVersao && custo.IdContaContabil == idContaContabil
                        select custo;
            return query.AsEnumerable();
        }

        /// <summary>
        /// The fixed costs of the version whose field belongs to the filter's farms and crops and,
        /// unless the filter says "Todas", to its season.
        /// </summary>
        public static IEnumerable<CustoFixoDeLavoura> GetCustos(int idVersao, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            AppDataContext db = WorkingUnit.GetDb();
            // The inner join drops costs whose field row is missing, and the farm and crop lists
            // become membership tests, so an empty list matches no cost at all.
            var query = from custo in db.GetTable<CustoFixoDeLavoura>()
                        join lavoura in db.GetTable<Lavoura>() on custo.IdLavoura equals lavoura.Id
                        where custo.IdVersao == idVersao
                              && filtro.IdsFazendas.Contains(lavoura.IdFazenda)
                              && filtro.IdsCulturas.Contains(lavoura.IdCultura)
                        select new { custo, lavoura };
            // The season test is added only when one season is asked for; with "Todas" every
            // season of the matching farms and crops passes.
            if (filtro.Safra != "Todas")
            {
                query = query.Where(c => c.lavoura.Safra == filtro.Safra);
            }
            return query.Select(c => c.custo).AsEnumerable();
        }

        public static IEnumerable<CustoFixoDeLavoura> GetCustos(AppDataContext db, int idVersao)
        {
            var query = from custo in db.GetTable<CustoFixoDeLavoura>()
                        where custo.IdVersao == idVersao
                        select custo;
            return query.AsEnumerable();
        }
    }
}
