/*
 * Queries field revenues by version. The queries can be narrowed by accounting account or by a
 * budget filter of farms, crops and season. Every query is built on a data context and returned
 * deferred through AsEnumerable, so it runs only when enumerated. Most overloads take the context
 * from WorkingUnit.GetDb, and one accepts a context the caller already holds.
 */
using System.Collections.Generic;
using System.Linq;


using Domain.entity;
using BusinessObjects.dataContext;
using Domain.dto;



namespace BusinessObjects.dao
{
    public class ReceitaDeLavouraDAO : GenericDAO<ReceitaDeLavoura>
    {
      public static IEnumerable<ReceitaDeLavoura> GetReceitas(int idVersao, int idContaContabil)
      {
        AppDataContext db = WorkingUnit.GetDb();
        var linqReceitas = from receita in db.GetTable<ReceitaDeLavoura>()
                        where (receita.IdVersao == idVersao) && (receita.IdContaContabil == idContaContabil)
                        select receita;
        return linqReceitas.AsEnumerable();
      }

      public static IEnumerable<ReceitaDeLavoura> GetReceitas(int idVersao)
      {
        AppDataContext db = WorkingUnit.GetDb();
        return GetReceitas(db, idVersao);
      }

      public static IEnumerable<ReceitaDeLavoura> GetReceitas(AppDataContext db, int idVersao)
      {
        var linqReceitas = from receita in db.GetTable<ReceitaDeLavoura>()
                        where receita.IdVersao == idVersao
                        select receita;
        return linqReceitas.AsEnumerable();
      }


      /// <summary>
      /// The revenues of the version whose field belongs to the filter's farms and crops and,
      /// unless the filter says "Todas", to its season.
      /// </summary>
      public static IEnumerable<ReceitaDeLavoura> GetReceitas(int idVersao, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
      {
        AppDataContext db = WorkingUnit.GetDb();
        var query = from receita in db.GetTable<ReceitaDeLavoura>()
                    join lavoura in db.GetTable<Lavoura>() on receita.IdLavoura equals lavoura.Id
                    where receita.IdVersao == idVersao
                          && filtro.IdsFazendas.Contains(lavoura.IdFazenda)
                          && filtro.IdsCulturas.Contains(lavoura.IdCultura)
                    select new { receita, lavoura };
        // Any Safra value other than the literal "Todas" adds an exact season match to the same
        // deferred query.
        if (filtro.Safra != "Todas")
        {
          query = query.Where(c => c.lavoura.Safra == filtro.Safra);
        }
        // The joined field is used only for filtering; the result holds just the revenue rows.
        return query.Select(c => c.receita).AsEnumerable();
      }
    }
}
