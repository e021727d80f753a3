/*
 * Manages price scenarios and their item lists through the data context from WorkingUnit.GetDb.
 * Each public static method creates a new manager and hands off to a private instance method.
 * Reads join each scenario to its user so NomeDoUsuario is filled. Writes finish by rereading
 * through those reads, so callers get the stored state back rather than the object they passed in.
 */
namespace BusinessObjects.manager {

    using System.Collections.Generic;
    using System.Linq;
    using BusinessObjects.dao;
    using Domain.entity;
    using BusinessObjects.dataContext;

    public partial class CenariosDePrecosAgricolasManager {

        public static IEnumerable<CenarioDePrecosAgricolas> GetCenarios() {
            return new CenariosDePrecosAgricolasManager().getCenarios();
        }

        public static CenarioDePrecosAgricolas GetCenario(int idCenario) {
            return new CenariosDePrecosAgricolasManager().getCenario(idCenario);
        }

        public static CenarioDePrecosAgricolas PostCenario(CenarioDePrecosAgricolas cenario) {
            return new CenariosDePrecosAgricolasManager().postCenario(cenario);
        }

        public static void DeleteCenario(CenarioDePrecosAgricolas cenario) {
            new CenariosDePrecosAgricolasManager().deleteCenario(cenario);
        }

        public static IEnumerable<ItemDeCenarioDePrecosAgricolas> GetItens(int idCenario) {
            return new CenariosDePrecosAgricolasManager().getItens(idCenario);
        }

        public static IEnumerable<ItemDeCenarioDePrecosAgricolas> PostItens(IEnumerable<ItemDeCenarioDePrecosAgricolas> itens) {
            return new CenariosDePrecosAgricolasManager().postItens(itens);
        }

        /// <summary>
        /// Inner join on IdUsuario: a scenario with no matching Usuario row is left out here, so
        /// getCenario cannot find it either.
        /// </summary>
        private IEnumerable<CenarioDePrecosAgricolas> getCenarios() {
            AppDataContext db = WorkingUnit.GetDb();

            List<CenarioDePrecosAgricolas> cenariosComNomeDoUsuario = new List<CenarioDePrecosAgricolas>();

            var cenarios =
                from  cenario in db.GetTable<CenarioDePrecosAgricolas>()
                join usuario  in db.GetTable<Usuario>() on cenario.IdUsuario equals usuario.Id
                orderby cenario.Nome
                select new { cenario, usuario };

            foreach(var item in cenarios) {
                item.cenario.NomeDoUsuario = item.usuario.Nome;
                cenariosComNomeDoUsuario.Add(item.cenario);
            }

            return cenariosComNomeDoUsuario;
        }

        private CenarioDePrecosAgricolas getCenario(int idCenario) {
            // Loads every scenario and filters in memory, which keeps the NomeDoUsuario that
            // getCenarios sets.
            IEnumerable<CenarioDePrecosAgricolas> cenarios = this.getCenarios().Where(c => c.Id == idCenario);

            CenarioDePrecosAgricolas cenario = cenarios.FirstOrDefault();

            // An id that matches nothing throws instead of returning null.
            if (cenario == null) {
                throw new System.Exception("Cenário não encontrado!");
            }

            return cenario;
        }

        private CenarioDePrecosAgricolas postCenario(CenarioDePrecosAgricolas cenario) {
            AppDataContext db = WorkingUnit.GetDb();

            // An Id above zero is attached as an existing, modified row; zero or below is inserted
            // as a new row.
            if (cenario.Id > 0) {
                db.GetTable<CenarioDePrecosAgricolas>().Attach(cenario, true);
            } else {
                db.GetTable<CenarioDePrecosAgricolas>().InsertOnSubmit(cenario);
                // The insert is submitted here because the reload below looks the row up by
                // cenario.Id.
                db.SubmitChanges();
            }

            db.SubmitChanges();

            return this.getCenario(cenario.Id);
        }
        private void deleteCenario(CenarioDePrecosAgricolas cenario) {
            AppDataContext db = WorkingUnit.GetDb();

            // The entity must be attached to this context before DeleteOnSubmit can mark it for
            // deletion.
            db.GetTable<CenarioDePrecosAgricolas>().Attach(cenario);
            db.GetTable<CenarioDePrecosAgricolas>().DeleteOnSubmit(cenario);
            db.SubmitChanges();
        }

        private IEnumerable<ItemDeCenarioDePrecosAgricolas> getItens(int idCenario) {
            AppDataContext db = WorkingUnit.GetDb();

            return db.GetTable<ItemDeCenarioDePrecosAgricolas>()
                     .Where(item => item.IdCenario == idCenario)
                     .OrderBy(item => item.Id)
                     .ToList();
        }

        private IEnumerable<ItemDeCenarioDePrecosAgricolas> postItens(IEnumerable<ItemDeCenarioDePrecosAgricolas> itens) {
            // Empty input is returned as is, and stored items are left untouched.
            if (!itens.Any())
            { 
                return itens;
            }

            AppDataContext db = WorkingUnit.GetDb();

            // The first item's IdCenario decides the scenario for the whole batch: items with
            // IdCenario 5 and 7 are all stored under 5, and only scenario 5's old items are
            // deleted.
            int idCenario = itens.First().IdCenario;

            List<ItemDeCenarioDePrecosAgricolas> itensAnteriores =  db.GetTable<ItemDeCenarioDePrecosAgricolas>().Where(itemDeCenario => itemDeCenario.IdCenario == idCenario).ToList();

            db.GetTable<ItemDeCenarioDePrecosAgricolas>().DeleteAllOnSubmit(itensAnteriores);

            foreach (ItemDeCenarioDePrecosAgricolas item in itens) {
                // Resetting Id to zero makes every item a fresh insert, so the incoming list
                // replaces the deleted rows.
                item.Id = 0;
                item.IdCenario = idCenario;

                db.GetTable<ItemDeCenarioDePrecosAgricolas>().InsertOnSubmit(item);
            }

            // One SubmitChanges applies the deletions and the insertions together.
            db.SubmitChanges();

            return this.getItens(idCenario);
        }
    }
}
