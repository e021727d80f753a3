/*
 * Reads, saves, deletes and validates banks through the shared data context of the current working
 * unit; the uniqueness checks exclude the bank's own id so that editing an existing bank does not
 * clash with itself.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.dataContext;
using BusinessObjects.service;

namespace BusinessObjects.manager
{
    public class BancoManager
    {
        public Banco Consulta(int id)
        {
            // Lookup by primary key through the generic service.
            return GenericService<AppDataContext, Banco>.GetEntityById(WorkingUnit.GetDb(), id);
        }

        public IEnumerable<Banco> Lista()
        {
            var db = WorkingUnit.GetDb();

            // The query is not run here; it runs when the caller enumerates the result, against
            // the same context.
            var ret = from banco in db.GetTable<Banco>()
                      orderby banco.Nome
                      select banco;

            return ret.AsEnumerable();
        }

        public Banco Salva(Banco banco)
        {
            return GenericService<AppDataContext, Banco>.Save(WorkingUnit.GetDb(), banco);
        }

        public bool Exclui(Banco banco)
        {
            return GenericService<AppDataContext, Banco>.Delete(WorkingUnit.GetDb(), banco);
        }

        /// <summary>
        /// Indica se o código do banco é único na base de dados
        /// </summary>
        public bool UnicoCodigo(Banco pBanco)
        {
            var db = WorkingUnit.GetDb();

            // For example, a bank with Id 5 and Codigo "001" is not unique if another row with Id
            // 7 has Codigo "001".
            var ret = from banco in db.GetTable<Banco>()
                      where banco.Codigo == pBanco.Codigo && banco.Id != pBanco.Id
                      select banco;

            return !ret.Any();
        }

        /// <summary>
        /// Indica se o nome do banco é único na base de dados
        /// </summary>
        public bool UnicoNome(Banco pBanco)
        {
            var db = WorkingUnit.GetDb();

            // Compared the same way as the code: same name on a different id means the name is
            // taken.
            var ret = from banco in db.GetTable<Banco>()
                      where banco.Nome == pBanco.Nome && banco.Id != pBanco.Id
                      select banco;

            return !ret.Any();
        }
    }
}
