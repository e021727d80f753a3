/*
 * Reads crop records (Lavoura) from the LINQ to SQL context, one by id or as lists filtered by
 * farm, agricultural year or harvest. Every query is handed to montaLavouras, which turns it into
 * the returned list. Most overloads take the caller's AppDataContext. The two that take only
 * integers, or an integer and a string, open their own context with WorkingUnit.GetDb().
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao {
    public partial class LavouraDAO : BasicDAO<Lavoura> {
        /// <summary>
        /// Returns the first record built by montaLavouras for this id. When no record has that id,
        /// it returns a new unsaved Lavoura with Situacao set to true, so callers never receive
        /// null.
        /// </summary>
        public Lavoura Consulta(AppDataContext db, int id) {
            var lavouras = db.GetTable<Lavoura>().Cast<Lavoura>().Where(l => l.Id == id);

            var lavoura = montaLavouras(lavouras).FirstOrDefault();

            if (lavoura == null) {
                lavoura = new Lavoura
                {
                    Situacao = true

                };

            }
            return lavoura;
        }

        /// <summary>
        /// Builds all crop records ordered by Id, with no filter.
        /// </summary>
        public List<Lavoura> Lista(AppDataContext db) {
            var idOrd = from lavoura in db.GetTable<Lavoura>()
                        orderby lavoura.Id
                        select lavoura
                            ;

            return montaLavouras(idOrd);
        }

        /// <summary>
        /// Filters in memory over the whole list from Lista(db), so the database is read in full. A
        /// farm id listed twice changes nothing, and an empty list of farms gives an empty result.
        /// </summary>
        public List<Lavoura> Lista(AppDataContext db, List<int> idsFazendas)
        {
            var lavouras = Lista(db).Where(lavoura => idsFazendas.Contains(lavoura.IdFazenda));
            return lavouras.ToList();
        }
        public List<Lavoura> Lista(AppDataContext db, int idAnoAgricola)
        {
            // Filters in memory over the full list from Lista(db). The filtered records go through
            // montaLavouras once more after being wrapped with AsQueryable.
            var lavouras = Lista(db).Where(lavoura => lavoura.IdAnoAgricola == idAnoAgricola);

            return montaLavouras(lavouras.AsQueryable());
        }

        /// <summary>
        /// Both conditions must hold, so only crops of that farm in that agricultural year are
        /// returned.
        /// </summary>
        public List<Lavoura> Lista(int idAnoAgricola, int idFazenda) {
            var db = WorkingUnit.GetDb();
            var lavouras = (from lavoura in db.GetTable<Lavoura>()
                           where lavoura.IdAnoAgricola == idAnoAgricola 
                           &&
                           lavoura.IdFazenda == idFazenda
                           select lavoura
                            );
            return montaLavouras(lavouras);
        }

        /// <summary>
        /// Matches Safra by exact string equality as the database compares it, together with the
        /// agricultural year.
        /// </summary>
        public List<Lavoura> Lista(int idAnoAgricola, string safra) {
            var db = WorkingUnit.GetDb();
            var lavouras = (from lavoura in db.GetTable<Lavoura>()
                           where lavoura.IdAnoAgricola == idAnoAgricola
                           && lavoura.Safra == safra
                           select lavoura
                            );
            return montaLavouras(lavouras);
        }
    }
}
