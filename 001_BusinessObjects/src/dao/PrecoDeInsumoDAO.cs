/*
 * Returns the input prices of one crop year through the WorkingUnit data context; AsEnumerable
 * keeps the query deferred, so it runs only when the caller enumerates it.
 */
using System.Collections.Generic;
using System.Linq;

using Domain.entity;
using BusinessObjects.dataContext;


namespace BusinessObjects.dao
{
  public class PrecoDeInsumoDAO : GenericDAO<PrecoDeInsumo>
  {
    public static IEnumerable<PrecoDeInsumo> GetPrecos(int idAnoAgricola)
    {
      AppDataContext db = WorkingUnit.GetDb();
      var linqPrecos = from preco in db.GetTable<PrecoDeInsumo>()
                      where preco.IdAnoAgricola == idAnoAgricola
                      select preco;

      return linqPrecos.AsEnumerable();
    }
  }
}
