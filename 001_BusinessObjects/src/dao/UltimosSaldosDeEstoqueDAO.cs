using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.view;

namespace BusinessObjects.dao
{
    /// <summary>
    /// Reads View_ultimoSaldoDeEstoque, the latest stock balance of each item.
    /// </summary>
    public class UltimosSaldosDeEstoqueDAO
    {
        private readonly AppDataContext db = WorkingUnit.GetDb();

        public List<View_ultimoSaldoDeEstoque> Lista()
        {
            return db.GetTable<View_ultimoSaldoDeEstoque>().ToList();
        }
    }
}
