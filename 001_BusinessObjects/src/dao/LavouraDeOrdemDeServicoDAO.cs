/*
 * Reads and writes the crops linked to a service order (LavouraDeOrdemDeServico) through LINQ to
 * SQL. The public static methods each create a new DAO and forward to a private method with the
 * same role. Every write submits its change at once on the caller's context. Save chooses between
 * insert and update from the Id: 0 means a new row. After an insert or update the entity's State
 * is set to Original, but a delete leaves State unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;
using Domain.type;

namespace BusinessObjects.dao {
    public partial class LavouraDeOrdemDeServicoDAO : BasicDAO<LavouraDeOrdemDeServico> {
        public static List<LavouraDeOrdemDeServico> GetAll(AppDataContext db, int idOrdemDeServico) {
            return new LavouraDeOrdemDeServicoDAO().getAll(db, idOrdemDeServico);
        }

        /// <summary>
        /// Forwards to the private getAll overload that takes a material requisition.
        /// </summary>
        public static List<LavouraDeOrdemDeServico> GetAll(AppDataContext db, RequisicaoDeMaterial requisicao) {
            return new LavouraDeOrdemDeServicoDAO().getAll(db, requisicao);
        }

        public static LavouraDeOrdemDeServico Save(AppDataContext db, LavouraDeOrdemDeServico entity) {
            var dao = new LavouraDeOrdemDeServicoDAO();
            // A nonzero Id is treated as an existing row and updated, for example Id 7, while Id 0
            // is inserted.
            return entity.Id != 0 ? dao.update(db, entity) : dao.insert(db, entity);
        }

        public static void Delete(AppDataContext db, LavouraDeOrdemDeServico entity) {
            var dao = new LavouraDeOrdemDeServicoDAO();
            dao.delete(db, entity);
        }

        /// <summary>
        /// Loads the links of one service order, each combined with its crop record.
        /// </summary>
        private List<LavouraDeOrdemDeServico> getAll(AppDataContext db, int idOrdemDeServico)
        {
            var tabelaLavouraDeOrdemDeServico = db.GetTable<LavouraDeOrdemDeServico>();
            var tabelaLavoura = db.GetTable<Lavoura>();

            // This is an inner join, so a link whose IdLavoura has no matching crop is left out of
            // the result.
            var lavouraDeOrdemDeServicos =
                from lavouraDeOrdemDeServico in tabelaLavouraDeOrdemDeServico
                join lavoura in tabelaLavoura
                    on lavouraDeOrdemDeServico.IdLavoura equals lavoura.Id
                select new { lavouraDeOrdemDeServico, lavoura };
            var lavouraDeOrdemDeServicosFiltro = lavouraDeOrdemDeServicos.Where(h => h.lavouraDeOrdemDeServico.IdOrdemDeServico == idOrdemDeServico);

            var consulta = from h in lavouraDeOrdemDeServicosFiltro
                       select new
                       {
                           h.lavouraDeOrdemDeServico,
                           h.lavoura
                       }
                            ;

            List<LavouraDeOrdemDeServico> lavouraDeOrdemDeServicosBuscadas =
                new List<LavouraDeOrdemDeServico>();
            foreach (var d in consulta)
            {
                // Builds each returned entity from the link row together with its joined crop.
                var lavouraDeOrdemDeServico = new LavouraDeOrdemDeServico(d.lavouraDeOrdemDeServico, d.lavoura);
                lavouraDeOrdemDeServicosBuscadas.Add(lavouraDeOrdemDeServico);
            }

            return lavouraDeOrdemDeServicosBuscadas;
        }

        private LavouraDeOrdemDeServico insert(AppDataContext db, LavouraDeOrdemDeServico entity) {
            db.GetTable<LavouraDeOrdemDeServico>().InsertOnSubmit(entity);
            db.SubmitChanges();
            entity.State = State.Original;
            return entity;
        }

        private LavouraDeOrdemDeServico update(AppDataContext db, LavouraDeOrdemDeServico entity) {
            try {
                // Attaches the entity as modified so that SubmitChanges writes its current values.
                // If Attach throws, the exception is discarded and the submit still runs.
                db.GetTable<LavouraDeOrdemDeServico>().Attach(entity, true);
            }
            catch (Exception) {

            }
            db.SubmitChanges();
            entity.State = State.Original;
            return entity;
        }

        private void delete(AppDataContext db, LavouraDeOrdemDeServico entity) {
            try {
                // Attach lets the context delete an entity it is not yet tracking. An exception
                // from Attach is discarded before DeleteOnSubmit runs.
                db.GetTable<LavouraDeOrdemDeServico>().Attach(entity);
            }
            catch (Exception) {

            }
            db.GetTable<LavouraDeOrdemDeServico>().DeleteOnSubmit(entity);
            db.SubmitChanges();
        }
    }
}
