/*
 * Reads crop tax rows for a version, optionally narrowed by accounting account or by a budget
 * filter on the linked field. Each overload builds a LINQ query and returns it through
 * AsEnumerable, so the database is only queried when the caller enumerates the result. Overloads
 * without a context take it from WorkingUnit.GetDb().
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ImpostoDeLavouraDAO : GenericDAO<ImpostoDeLavoura>
    {
        public static IEnumerable<ImpostoDeLavoura> GetImpostos(int idVersao)
        {
            return GetImpostos(WorkingUnit.GetDb(), idVersao);
        }

        /// <summary>
        /// Same version filter as above, but run against the context passed in rather than one from
        /// WorkingUnit.
        /// </summary>
        public static IEnumerable<ImpostoDeLavoura> GetImpostos(AppDataContext db, int idVersao)
        {
            var query = from imposto in db.GetTable<ImpostoDeLavoura>()
                                        where imposto.IdVersao == idVersao
                                        select imposto;
            return query.AsEnumerable();
        }

        public static IEnumerable<ImpostoDeLavoura> GetImpostos(int idVersao, int idContaContabil)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from imposto in db.GetTable<ImpostoDeLavoura>()
                        where imposto.IdVersao == idVersao && imposto.IdContaContabil == idContaContabil
                        select imposto;
            return query.AsEnumerable();
        }


        /// <summary>
        /// The taxes of the version whose field belongs to the filter's farms and crops and, unless
        /// the filter says "Todas", to its season.
        /// </summary>
        public static IEnumerable<ImpostoDeLavoura> GetImpostos(int idVersao, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            AppDataContext db = WorkingUnit.GetDb();
            // The field join is needed only to test farm, crop and season. With an empty farm or
            // crop id list, Contains matches nothing and no tax is returned.
            var query = from imposto in db.GetTable<ImpostoDeLavoura>()
                        join lavoura in db.GetTable<Lavoura>() on imposto.IdLavoura equals lavoura.Id
                        where imposto.IdVersao == idVersao
                              && filtro.IdsFazendas.Contains(lavoura.IdFazenda)
                              && filtro.IdsCulturas.Contains(lavoura.IdCultura)
                        select new { imposto, lavoura };
            if (filtro.Safra != "Todas")
            {
                query = query.Where(c => c.lavoura.Safra == filtro.Safra);
            }
            // Adding the season test keeps the query composable, and the projection then drops the
            // field so only the tax entities come back.
            return query.Select(c => c.imposto).AsEnumerable();
        }
    }
}
