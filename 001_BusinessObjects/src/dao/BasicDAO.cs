/*
 * Generic LINQ to SQL data access for BasicEntity types. Each public static method creates a
 * throwaway BasicDAO<T> and delegates to a private worker that uses the caller's DataContext. An
 * Id of 0 marks a new entity to insert, and any other Id marks an existing row. Every write path
 * ends in SubmitChanges, and isAttached checks the context's change tracker before attaching,
 * because attaching an entity the context already tracks throws.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using System;

using Domain.entity;
using Domain.type;

namespace BusinessObjects.dao
{
    public class BasicDAO<T> where T : BasicEntity, new()
    {
        public static T Save(DataContext db, T entity)
        {
            var dao = new BasicDAO<T>();

            // For example, an entity with Id 0 goes to insert, and one with Id 7 goes to update.
            if (entity.Id == 0)
            {
                return dao.insert(db, entity);
            }
            else
            {
                return dao.update(db, entity);
            }
        }

        public static List<T> Save(DataContext db, List<T> entities)
        {
            return new BasicDAO<T>().save(db, entities);
        }

        public static void Delete(DataContext db, T entity)
        {
            var dao = new BasicDAO<T>();

            dao.delete(db, entity);
        }

        public static void Delete(DataContext db, List<T> entities)
        {
            new BasicDAO<T>().delete(db, entities);
        }

        public static T Get(DataContext db, int id)
        {
            var dao = new BasicDAO<T>();
            return dao.get(db, id);
        }

        public static List<T> GetAll(DataContext db)
        {
            var dao = new BasicDAO<T>();
            return dao.getAll(db);
        }


        //PRIVATE
        private T insert(DataContext db, T entity)
        {
            var table = db.GetTable<T>();
            table.InsertOnSubmit(entity);
            db.SubmitChanges();
            // The domain-level state is set only after SubmitChanges returns; if the submit
            // throws, State is left unchanged.
            entity.State = State.Attached;
            return entity;
        }

        private T update(DataContext db, T entity)
        {
            if (!isAttached(db, entity))
            {
                // Attach with true registers the detached entity as modified, so SubmitChanges
                // issues an update for it.
                db.GetTable<T>().Attach(entity, true);
            }

            db.SubmitChanges();
            entity.State = State.Attached;
            return entity;
        }

        private void delete(DataContext db, T entity)
        {
            if (!isAttached(db, entity))
            {
                db.GetTable<T>().Attach(entity);
            }

            db.GetTable<T>().DeleteOnSubmit(entity);
            db.SubmitChanges();
        }

        /// <summary>
        /// All deletes are queued first and sent in a single SubmitChanges.
        /// </summary>
        private void delete(DataContext db, List<T> entities)
        {
            foreach (var entity in entities)
            {
                if (!isAttached(db, entity))
                {
                    db.GetTable<T>().Attach(entity);
                }

                db.GetTable<T>().DeleteOnSubmit(entity);
            }

            db.SubmitChanges();
        }

        private List<T> save(DataContext db, List<T> entities)
        {
            foreach (var entity in entities)
            {
                if (entity.Id == 0)
                {
                    db.GetTable<T>().InsertOnSubmit(entity);
                }
                else
                {
                    // Existing entities are attached here without the modified flag, unlike in the
                    // single-entity update path.
                    if (!isAttached(db, entity))
                    {
                        db.GetTable<T>().Attach(entity);
                    }
                }
            }

            db.SubmitChanges();
            return entities;
        }

        private T get(DataContext db, int id)
        {
            var tabela = db.GetTable<T>();
            IQueryable<T> query = tabela.Where(table => table.Id == id);

            // When nothing matches, a new T() is returned rather than null, so callers cannot test
            // for null. Count and First run as two separate queries.
            if (query.Count() > 0)
            {
                return query.First();
            }
            return new T();
        }

        private List<T> getAll(DataContext db)
        {

            var tabela = db.GetTable<T>();

            IQueryable<T> query = from table in tabela
                                  select table;
            return query.ToList();
        }

        private bool isAttached(DataContext db, T entity)
        {
            // GetOriginalEntityState returns null for an entity this context does not track.
            return db.GetTable<T>().GetOriginalEntityState(entity) != null;
        }

    }
}
