/*
 * Returns the operation prices of one crop year, limited to operations booked to one accounting
 * account. Each price is joined to its OperacaoAgricola by IdOperacao and kept when that
 * operation's IdContaContabil matches; the result stays deferred until enumerated.
 */
using System.Collections.Generic;
using System.Linq;

using Domain.entity;
using BusinessObjects.dataContext;



namespace BusinessObjects.dao
{
  public class PrecoDeOperacaoDAO : GenericDAO<PrecoDeOperacao>
  {
    public static IEnumerable<PrecoDeOperacao> GetPrecos(int idAnoAgricola, int idContaContabil)
    {
      AppDataContext db = WorkingUnit.GetDb();
      // A price whose IdOperacao matches no OperacaoAgricola drops out of this inner join.
      var linqPrecos = from preco in db.GetTable<PrecoDeOperacao>()
                       join operacao in db.GetTable<OperacaoAgricola>() on preco.IdOperacao equals operacao.Id
                      where (preco.IdAnoAgricola == idAnoAgricola) && (operacao.IdContaContabil == idContaContabil)
                      select preco;

      return linqPrecos.AsEnumerable();
    }
  }
}
