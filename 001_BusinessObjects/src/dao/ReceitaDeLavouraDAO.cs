using System.Collections.Generic;
using System.Linq;


using Domain.entity;
using BusinessObjects.dataContext;



namespace BusinessObjects.dao
{
    public class ReceitaDeLavouraDAO : GenericDAO<ReceitaDeLavoura>
    {
      public static IEnumerable<ReceitaDeLavoura> GetReceitas(int idVersao, int idContaContabil)
      {
        AppDataContext db = WorkingUnit.GetDb();
        // Both version and ledger account must match; results stay deferred until enumerated.
        var linqReceitas = from receita in db.GetTable<ReceitaDeLavoura>()
                        where (receita.IdVersao == idVersao) && (receita.IdContaContabil == idContaContabil)
                        select receita;
        return linqReceitas.AsEnumerable();
      }

      public static IEnumerable<ReceitaDeLavoura> GetReceitas(int idVersao)
      {
        AppDataContext db = WorkingUnit.GetDb();
        // Delegates to the overload below using the unit-of-work context.
        return GetReceitas(db, idVersao);
      }

      /// <summary>
      /// Takes an explicit context so callers can read within their own context, which must outlive
      /// enumeration of the result.
      /// </summary>
      public static IEnumerable<ReceitaDeLavoura> GetReceitas(AppDataContext db, int idVersao)
      {
        var linqReceitas = from receita in db.GetTable<ReceitaDeLavoura>()
                        where receita.IdVersao == idVersao
                        select receita;
        return linqReceitas.AsEnumerable();
      }
    }
}
