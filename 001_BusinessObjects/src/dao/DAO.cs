/*
 * Persists entities of type T through the LINQ to SQL context from WorkingUnit. Each static entry
 * point builds a new DAO, whose constructor fetches that context, and then calls a private
 * instance method. An Id of 0 marks an entity that has not been saved. Such an entity is inserted,
 * while any other entity is attached as modified and submitted. Lookups never return null: a
 * missing id yields a new T.
 */
using BusinessObjects.dataContext;
using System;
using System.Collections.Generic;
using System.Linq;

using Domain.entity;
using Domain.type;

namespace BusinessObjects.dao {
	public class DAO<T> where T : BasicEntity, new() {
		/// <summary>
		/// Fetched once in the constructor, and shared by every private method of this instance.
		/// </summary>
		protected AppDataContext db;

		public DAO() {
			db = WorkingUnit.GetDb();
		}

		public static T Save(T entity) {
			DAO<T> dao = new DAO<T>();

			// For example, Id 0 leads to an insert, and Id 7 leads to an update of the row with
			// that key.
			if (entity.Id == 0) {
				return dao.insert(entity);
			}
			else {
				return dao.update(entity);
			}
		}

		public static List<T> Save(List<T> entities) {
			return new DAO<T>().save(entities);
		}

		public static void Delete(T entity) {
			// An entity with Id 0 was never stored, so there is no row to delete.
			if (entity.Id == 0) {
				return;
			}

			DAO<T> dao = new DAO<T>();
			dao.delete(entity);
		}

		public static void Delete(List<T> entities) {
			new DAO<T>().delete(entities);
		}
		
		public static T Get(int id) {
			DAO<T> dao = new DAO<T>();
			return dao.get(id);
		}

		public static List<T> GetAll() {
			DAO<T> dao = new DAO<T>();
			return dao.getAll();
		}

		public static bool IsAttached(T entity) {
			var tabela = WorkingUnit.GetDb().GetTable<T>();
			return (tabela.GetOriginalEntityState(entity) != null);
		}

		#region Private Methods

		private T insert(T entity) {
			this.db.GetTable<T>().InsertOnSubmit(entity);
			this.db.SubmitChanges();
			entity.State = State.NotChanged;

			return entity;
		}

		private T update(T entity) {
			if (!this.isAttached(entity)) {
				// Attach(entity, true) registers the entity as modified so SubmitChanges writes
				// it. It is skipped when the entity is already tracked, because attaching it again
				// would throw.
				this.db.GetTable<T>().Attach(entity, true);
			}
			this.db.SubmitChanges();
			entity.State = State.NotChanged;
			return entity;
		}

		private void delete(T entity) {
			if (!this.isAttached(entity)) {
				// Attach without the modified flag is enough before a delete.
				this.db.GetTable<T>().Attach(entity);
			}
			
			this.db.GetTable<T>().DeleteOnSubmit(entity);
			this.db.SubmitChanges();
		}

		private void delete(List<T> entities) {
			foreach (var entity in entities) {
				if (!this.isAttached(entity)) {
					this.db.GetTable<T>().Attach(entity);
				}
				this.db.GetTable<T>().DeleteOnSubmit(entity);
			}
			// One SubmitChanges sends all deletes in a single transaction. An empty list submits
			// with nothing pending.
			this.db.SubmitChanges();
		}

		/// <summary>
		/// A list may mix new and existing entities. Unlike the single Save, State is not reset to
		/// NotChanged here.
		/// </summary>
		private List<T> save(List<T> entities) {
			foreach (var entity in entities) {
				if (entity.Id == 0) {
					this.db.GetTable<T>().InsertOnSubmit(entity);
				}
				else if (!this.isAttached(entity)) {
					this.db.GetTable<T>().Attach(entity, true);
				}
			}

			this.db.SubmitChanges();

			return entities;
		}

		private T get(int id) {
			var table = this.db.GetTable<T>();
			var query = from tbl in table where tbl.Id == id select tbl;
			
			// Any and First run two queries. On a miss, a new T with Id 0 is returned, which
			// callers can test for.
			if (query.Any()) {
				return query.First();
			}
			return new T();
		}

		private List<T> getAll() {
			var table = this.db.GetTable<T>();
			var query = from c in table select c;
			return query.ToList();
		}

		private bool isAttached(T entity) {
			return (this.db.GetTable<T>().GetOriginalEntityState(entity) != null);
		}

		protected void attach(T entity) {
			if (this.isAttached(entity)) {
				return;
			}

			this.db.GetTable<T>().Attach(entity, true);
		}

		protected void copy(byte[] source, byte[] destination) {
			if (source == null || destination == null) {
				return;
			}

			// Copies source.Length bytes to the start of destination, so destination must be at
			// least that long. A null on either side skips the copy.
			System.Buffer.BlockCopy(source, 0, destination, 0, source.Length);
		}

		#endregion
	}
}
