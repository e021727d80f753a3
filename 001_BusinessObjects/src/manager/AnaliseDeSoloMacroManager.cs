/*
 * Reads and writes AnaliseDeSoloMacro records through the data context from WorkingUnit.GetDb,
 * which each method fetches on every call. Lookups by id, saving and deleting are passed to
 * GenericService, while the list queries are built here with LINQ and handed back without being
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using BusinessObjects.service;
using Domain.entity;

namespace BusinessObjects.manager
{
    public class AnaliseDeSoloMacroManager
    {
        public static AnaliseDeSoloMacro GetAnaliseDeSoloMacroById(int id)
        {
            AppDataContext db = WorkingUnit.GetDb();
            return GenericService<AppDataContext, AnaliseDeSoloMacro>.GetEntityById(db, id);
        }

        /// <summary>
        /// AsEnumerable does not run the query; the table is read only when the caller enumerates
        /// the result, so the context must still be usable at that point.
        /// </summary>
        public static IEnumerable<AnaliseDeSoloMacro> GetAnalisesDeSoloMacro()
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from analisedesolomacro in db.GetTable<AnaliseDeSoloMacro>()
                        select analisedesolomacro;
            return query.AsEnumerable();
        }
        
        public static IEnumerable<AnaliseDeSoloMacro> GetAnalisesDeSoloMacroByFazenda(int idFazenda)
        {
            AppDataContext db = WorkingUnit.GetDb();
            // Inner join: an analysis whose IdTalhao matches no Talhao row is left out, and the
            // farm filter is tested on the plot rather than on the analysis itself.
            var query = from analisedesolomacro in db.GetTable<AnaliseDeSoloMacro>()
                        join talhao in db.GetTable<Talhao>()
                        on analisedesolomacro.IdTalhao equals talhao.Id
                        where talhao.IdFazenda == idFazenda
                        select analisedesolomacro;
            return query.AsEnumerable();
        }
        
        public static IEnumerable<AnaliseDeSoloMacro> GetAnalisesDeSoloMacroByTalhao(int idTalhao)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from analisedesolomacro in db.GetTable<AnaliseDeSoloMacro>()
                        where analisedesolomacro.IdTalhao == idTalhao
                        select analisedesolomacro;
            return query.AsEnumerable();
        }

        /// <summary>
        /// Returns whatever GenericService.Save yields for the entity, using the same per-call
        /// context as the queries above.
        /// </summary>
        public static AnaliseDeSoloMacro SaveAnaliseDeSoloMacro(AnaliseDeSoloMacro analiseDeSoloMacro)
        {            
            AppDataContext db = WorkingUnit.GetDb();
            return GenericService<AppDataContext, AnaliseDeSoloMacro>.Save(db, analiseDeSoloMacro);            
        }

        public static bool DeleteAnaliseDeSoloMacro(AnaliseDeSoloMacro analiseDeSoloMacro)
        { 
            AppDataContext db = WorkingUnit.GetDb();
            return GenericService<AppDataContext, AnaliseDeSoloMacro>.Delete(db, analiseDeSoloMacro);
        }        
    }
}
