/*
 * Static persistence helpers over LINQ to SQL. Each operation has an overload that uses
 * WorkingUnit.GetDb() and one that uses a DataContext the caller passes in. Failures are reported
 * without exceptions: Save sets HasErrors on the entity, and Delete returns false, with optional
 * out parameters for the SqlException or a user message. As in DAO, an Id of 0 means insert, and
 * Get returns a new T instead of null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.type;
using Domain.entity;
using System.Data.SqlClient;

namespace BusinessObjects.dao {
	public class GenericDAO<T> where T : BasicEntity, new() {

		public static T Save(T entity) {
			if (entity.Id == 0) {
				return Insert(entity);
			}
			return Update(entity);
		}

		public static T Save(System.Data.Linq.DataContext db, T entity) {
			if (entity.Id == 0) {
				return Insert(db, entity);
			}
			return Update(db, entity);
		}

		/// <summary>
		/// Any exception returns false and leaves the entity's State unchanged.
		/// </summary>
		public static Boolean Delete(T entity) {
			var db = WorkingUnit.GetDb();

			try {
				if (!IsAttached(entity)) {
					db.GetTable<T>().Attach(entity);
				}
				db.GetTable<T>().DeleteOnSubmit(entity);
				db.SubmitChanges();
				entity.State = State.NotChanged;
				return true;
			} catch (Exception) {
				return false;
			}
		}

		public static Boolean Delete(System.Data.Linq.DataContext db, T entity) {

			try {
				
				// Attach is tried unconditionally and its failure is swallowed, for example when
				// the entity is already tracked, so DeleteOnSubmit still runs.
				try {
					db.GetTable<T>().Attach(entity);
				} catch (Exception) {
				}
				db.GetTable<T>().DeleteOnSubmit(entity);
				db.SubmitChanges();
				entity.State = State.NotChanged;
				return true;
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// Only SqlException is caught here, so other errors, such as from Attach, reach the
		/// caller.
		/// </summary>
		public static bool Delete(T entity, out SqlException exception) {
			exception = null;
			var db = WorkingUnit.GetDb();
			try {
				if (!IsAttached(entity)) {
					db.GetTable<T>().Attach(entity);
				}
				db.GetTable<T>().DeleteOnSubmit(entity);
				db.SubmitChanges();
				entity.State = State.NotChanged;
				return true;
			} catch (SqlException ex) {
				exception = ex;
				return false;
			}
		}

		public static bool Delete(T entity, out string exceptionMessage) {
			exceptionMessage = string.Empty;
			var db = WorkingUnit.GetDb();
			try {
				if (!IsAttached(entity)) {
					db.GetTable<T>().Attach(entity);
				}
				db.GetTable<T>().DeleteOnSubmit(entity);
				db.SubmitChanges();
				entity.State = State.NotChanged;
				return true;
			} catch (SqlException ex) {
				// 547 is the SQL Server error for a constraint conflict, such as a foreign key
				// still referencing the row. Other SQL errors return false with an empty message.
				if (ex.Number == 547) {
					exceptionMessage = "Esta operação não pode ser excluída porque possui histórico no sistema.";
				}
				return false;
			}
		}

		public static T Get(int id) {
			var db = WorkingUnit.GetDb();
			var table = db.GetTable<T>();
			var query = from tbl in table where tbl.Id == id select tbl;

			if (query.Any()) {
				return query.First();
			}
			return new T();
		}
		public static T Get(System.Data.Linq.DataContext db, int id) {
			var table = db.GetTable<T>();
			var query = from tbl in table where tbl.Id == id select tbl;

			if (query.Any()) {
				return query.First();
			}
			return new T();
		}

		public static List<T> GetAll() {
			var db = WorkingUnit.GetDb();
			var table = db.GetTable<T>();
			var query = from c in table select c;
			return query.ToList();
		}

		/// <summary>
		/// On an empty table there is no maximum to return as an int, and the query throws.
		/// </summary>
		public static int MaxId() {
			var db = WorkingUnit.GetDb();
			var table = db.GetTable<T>();
			var query = from c in table select c;
			return query.Max(c => c.Id);
		}

		/// <summary>
		/// Checks only the working-unit context, so it tells nothing about a context passed to the
		/// db overloads.
		/// </summary>
		public static bool IsAttached(T entity) {
			var db = WorkingUnit.GetDb();
			var tabela = db.GetTable<T>();
			return (tabela.GetOriginalEntityState(entity) != null);
		}

		#region private methods

		private static T Insert(T entity) {
			var db = WorkingUnit.GetDb();
			try {
				db.GetTable<T>().InsertOnSubmit(entity);
				db.SubmitChanges();
				entity.State = State.NotChanged;
				// HasErrors ends false on success and true on any exception. The exception is
				// written to the console, and the entity is returned either way.
				entity.HasErrors = false;
			} catch (Exception e) {
				Console.WriteLine(e.StackTrace);
				entity.HasErrors = true;
			}
			return entity;
		}

		private static T Insert(System.Data.Linq.DataContext db, T entity) {
			try {
				db.GetTable<T>().InsertOnSubmit(entity);
				db.SubmitChanges();
				entity.State = State.NotChanged;
				entity.HasErrors = false;
			} catch (Exception e) {
				Console.WriteLine(e.StackTrace);
				entity.HasErrors = true;
			}
			return entity;
		}

		private static T Update(T entity) {
			var db = WorkingUnit.GetDb();
			try {
				if (!IsAttached(entity)) {
					db.GetTable<T>().Attach(entity, true);
				}
				db.SubmitChanges();
				entity.State = State.NotChanged;
				entity.HasErrors = false;
			} catch (Exception ex) {
				Console.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
				entity.HasErrors = true;
			}
			return entity;
		}

		private static T Update(System.Data.Linq.DataContext db, T entity) {
			try {
				try {
					// If Attach fails, the error is rethrown only when db does not track the
					// entity, so an entity db already tracks still reaches SubmitChanges.
					db.GetTable<T>().Attach(entity, true);
				}
				catch {
					if (db.GetTable<T>().GetOriginalEntityState(entity) == null) throw;
				}
				db.SubmitChanges();
				entity.State = State.NotChanged;
				entity.HasErrors = false;
			}
			catch (Exception ex) {
				Console.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
				entity.HasErrors = true;
			}
			return entity;
		}

		#endregion
	}
}
