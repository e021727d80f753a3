/*
 * Static LINQ to SQL helpers for saving, deleting and loading any BasicEntity in a DataContext.
 * Save treats Id 0 as a new row to insert and any other Id as an update. Insert and Update return
 * the entity with HasErrors set instead of throwing, and Delete returns false on any exception.
 */
using Domain.entity;
using System.Data.Linq;
using System.Linq;
using Domain.type;
using System;

namespace BusinessObjects.service
{
    public class GenericService<DC, T> where DC : DataContext where T : BasicEntity, new()
    {
        public static T Save(DC db, T entity)
        {
            if (entity.Id == 0)
            {
                return Insert(db, entity);
            }
            else
            {
                return Update(db, entity);
            }
        }

        private static T Insert(DC db, T entity)
        {
            try
            {
                db.GetTable<T>().InsertOnSubmit(entity);

                db.SubmitChanges();

                // State and HasErrors are set only after SubmitChanges succeeds; on failure State
                // keeps its previous value.
                entity.State = State.consistent;
                entity.HasErrors = false;
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.StackTrace);
                entity.HasErrors = true;
            }

            return entity;
        }

        private static T Update(DC db, T entity)
        {
            try
            {
                // If the context is not already tracking the entity, it is attached as modified.
                // LINQ to SQL allows this only for tables with a version member, or with update
                // checks turned off. A tracked entity's changes are already known to the context.
                if (db.GetTable<T>().GetOriginalEntityState(entity) == null)
                    db.GetTable<T>().Attach(entity, true);
                db.SubmitChanges();

                entity.State = State.consistent;
                entity.HasErrors = false;
            }
            catch (Exception)
            {
                entity.HasErrors = true;
            }

            return entity;
        }

        public static Boolean Delete(DC db, T entity)
        {
            try
            {
                // Attach throws when the context already tracks this entity; the catch then
                // reports the delete as failed.
                db.GetTable<T>().Attach(entity);
                db.GetTable<T>().DeleteOnSubmit(entity);

                db.SubmitChanges();
                entity.State = State.consistent;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static T GetEntityById(DC db, int id)
        {
            Table<T> tabela = db.GetTable<T>();
            IQueryable<T> tabelaFiltradaAtravesDoWhere = tabela.Where(table => table.Id == id);

            // Count and First run as two separate queries.
            if (tabelaFiltradaAtravesDoWhere.Count() > 0)
            {
                return tabelaFiltradaAtravesDoWhere.First();
            }

            // When nothing matches, a new T is returned instead of null, with Id at its default.
            // Passing it to Save would therefore insert it.
            return new T();
        }
    }
}
