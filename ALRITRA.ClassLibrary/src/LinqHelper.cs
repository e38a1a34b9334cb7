/*
 * Wraps one LINQ to SQL DataContext of type TDatabase and offers generic calls on its tables:
 * fetching one row, filtered and sorted lists, inserts, updates, deletes, counts and raw SQL.
 * Every list overload forwards to the nine-argument GetList. That method filters with the
 * predicate, orders by up to three keys (each ascending or descending), and then pages with
 * Skip/Take unless pageSize is 0. The insert, update and delete methods each call SubmitChanges at
 * once. BeginTransaction and CommitTransaction manage a LinqTransaction built on the same context.
 * All members share the single context field, so Dispose, which nulls it, must be the last call.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;

namespace ALRITRA.ClassLibrary {
	/// <summary>
	/// The new() constraint lets the constructor build the context itself, so callers never supply
	/// a connection.
	/// </summary>
	public sealed class LinqHelper<TDatabase> : IDisposable where TDatabase : DataContext, new() {
        #region Fileds & Properties

        /// <summary>
        /// The only context every method uses; Dispose sets it to null.
        /// </summary>
        private TDatabase m_database; //目标数据库
        /// <summary>
        /// Public field that stays null until BeginTransaction creates a LinqTransaction;
        /// CommitTransaction dereferences it.
        /// </summary>
        public LinqTransaction<TDatabase> Transaction; //事务处理器

        #endregion

        #region Constructors

        /// <summary>
        /// Each helper gets its own context, so entities loaded by one helper are not tracked by
        /// another.
        /// </summary>
        public LinqHelper() {
            this.m_database = new TDatabase();
        }

        #endregion

        #region Method Select

        /// <summary>
        /// Returns the first row matching the predicate, or null when none match; the filter runs
        /// in the database.
        /// </summary>
        public T Get<T>(Expression<Func<T, bool>> predicate) where T : class, new() {
            return this.m_database.GetTable<T>().Where<T>(predicate).FirstOrDefault<T>();
        }

        /// <summary>
        /// No filter and no ordering: pageNumber 3 with pageSize 10 skips 20 rows and takes 10. The
        /// object type arguments fill the unused key slots, whose selectors are null.
        /// </summary>
        public List<T> GetList<T>(int pageNumber, int pageSize) where T : class {
            return this.GetList<T, object, object, object>(pageNumber, pageSize, p => true, null, true, null, true, null, true);
        }

        /// <summary>
        /// Passes pageNumber 1 and pageSize 0, so the whole filtered set comes back sorted by the
        /// one key.
        /// </summary>
        public List<T> GetList<T, Tkey1>(Expression<Func<T, bool>> predicate, Expression<Func<T, Tkey1>> keySelector, bool isDesc) where T : class {
            return this.GetList<T, Tkey1, object, object>(1, 0, predicate, keySelector, isDesc, null, true, null, true);
        }

		/// <param name="pageSize">为0：表示不分页</param>
		public List<T> GetList<T, Tkey1>(int pageNumber, int pageSize, Expression<Func<T, bool>> predicate, Expression<Func<T, Tkey1>> keySelector1, bool isTkey1Desc) where T : class {
            // Leaves the second and third selectors null, so the single-key branch of the full
            // overload handles the call.
            return this.GetList<T, Tkey1, object, object>(pageNumber, pageSize, predicate, keySelector1, isTkey1Desc, null, true, null, true);
        }

        public List<T> GetList<T, Tkey1, Tkey2>(int pageNumber, int pageSize, Expression<Func<T, bool>> predicate, Expression<Func<T, Tkey1>> keySelector1, bool isTkey1Desc, Expression<Func<T, Tkey2>> keySelector2, bool isTkey2Desc) where T : class {
            // Leaves the third selector null, so the two-key branch applies and isTkey3Desc is
            // ignored.
            return this.GetList<T, Tkey1, Tkey2, object>(pageNumber, pageSize, predicate, keySelector1, isTkey1Desc, keySelector2, isTkey2Desc, null, true);
        }

        /// <summary>
        /// Chooses a query shape from which selectors are non-null: none, all three, the first two,
        /// or only the first. Any other pattern, such as keySelector1 null with keySelector2 set,
        /// falls through to the last unsorted block. The first key always dominates, and later keys
        /// only break ties. Direction flags for null selectors are never read.
        /// </summary>
        public List<T> GetList<T, Tkey1, Tkey2, Tkey3>(int pageNumber, int pageSize, Expression<Func<T, bool>> predicate, Expression<Func<T, Tkey1>> keySelector1, bool isTkey1Desc, Expression<Func<T, Tkey2>> keySelector2, bool isTkey2Desc, Expression<Func<T, Tkey3>> keySelector3, bool isTkey3Desc) where T : class {
            // Clamps 0 or negative page numbers to 1, so the skip count (pageNumber - 1) *
            // pageSize is never negative for a positive pageSize.
            if (pageNumber < 1) {
                pageNumber = 1;
            }
            // No ordering at all; the rows come back in whatever order the database returns them.
            if (keySelector1 == null && keySelector2 == null && keySelector3 == null) {
                if (pageSize == 0) {
                    return this.m_database.GetTable<T>().Where<T>(predicate).ToList<T>();
                }
                else {
                    // Example: pageNumber 2 and pageSize 15 skip 15 rows and take the next 15.
                    return this.m_database.GetTable<T>().Where<T>(predicate).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                }
            }
            // Eight branches, one for each combination of the three direction flags, since
            // OrderBy/ThenBy and their Descending forms are separate calls. Exactly one of them
            // matches, so this block always returns.
            if (keySelector1 != null && keySelector2 != null && keySelector3 != null) {
                if (isTkey1Desc && isTkey2Desc && isTkey3Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ThenByDescending<T, Tkey2>(keySelector2).ThenByDescending<T, Tkey3>(keySelector3).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ThenByDescending<T, Tkey2>(keySelector2).ThenByDescending<T, Tkey3>(keySelector3).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
                if (isTkey1Desc && isTkey2Desc && !isTkey3Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ThenByDescending<T, Tkey2>(keySelector2).ThenBy<T, Tkey3>(keySelector3).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ThenByDescending<T, Tkey2>(keySelector2).ThenBy<T, Tkey3>(keySelector3).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
                if (isTkey1Desc && !isTkey2Desc && isTkey3Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ThenBy<T, Tkey2>(keySelector2).ThenByDescending<T, Tkey3>(keySelector3).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ThenBy<T, Tkey2>(keySelector2).ThenByDescending<T, Tkey3>(keySelector3).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
                if (isTkey1Desc && !isTkey2Desc && !isTkey3Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ThenBy<T, Tkey2>(keySelector2).ThenBy<T, Tkey3>(keySelector3).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ThenBy<T, Tkey2>(keySelector2).ThenBy<T, Tkey3>(keySelector3).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
                if (!isTkey1Desc && isTkey2Desc && isTkey3Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ThenByDescending<T, Tkey2>(keySelector2).ThenByDescending<T, Tkey3>(keySelector3).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ThenByDescending<T, Tkey2>(keySelector2).ThenByDescending<T, Tkey3>(keySelector3).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
                if (!isTkey1Desc && isTkey2Desc && !isTkey3Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ThenByDescending<T, Tkey2>(keySelector2).ThenBy<T, Tkey3>(keySelector3).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ThenByDescending<T, Tkey2>(keySelector2).ThenBy<T, Tkey3>(keySelector3).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
                if (!isTkey1Desc && !isTkey2Desc && isTkey3Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ThenBy<T, Tkey2>(keySelector2).ThenByDescending<T, Tkey3>(keySelector3).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ThenBy<T, Tkey2>(keySelector2).ThenByDescending<T, Tkey3>(keySelector3).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
                if (!isTkey1Desc && !isTkey2Desc && !isTkey3Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ThenBy<T, Tkey2>(keySelector2).ThenBy<T, Tkey3>(keySelector3).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ThenBy<T, Tkey2>(keySelector2).ThenBy<T, Tkey3>(keySelector3).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
            }
            // Four branches cover the two direction flags; the third flag plays no part here.
            if (keySelector1 != null && keySelector2 != null && keySelector3 == null) {
                if (isTkey1Desc && isTkey2Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ThenByDescending<T, Tkey2>(keySelector2).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ThenByDescending<T, Tkey2>(keySelector2).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
                if (isTkey1Desc && !isTkey2Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ThenBy<T, Tkey2>(keySelector2).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ThenBy<T, Tkey2>(keySelector2).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
                if (!isTkey1Desc && isTkey2Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ThenByDescending<T, Tkey2>(keySelector2).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ThenByDescending<T, Tkey2>(keySelector2).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
                if (!isTkey1Desc && !isTkey2Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ThenBy<T, Tkey2>(keySelector2).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ThenBy<T, Tkey2>(keySelector2).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
            }
            // Single key: isTkey1Desc picks OrderByDescending or OrderBy, and pageSize 0 again
            // means no paging.
            if (keySelector1 != null && keySelector2 == null && keySelector3 == null) {
                if (isTkey1Desc) {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderByDescending<T, Tkey1>(keySelector1).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
                else {
                    if (pageSize == 0) {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).ToList<T>();
                    }
                    else {
                        return this.m_database.GetTable<T>().Where<T>(predicate).OrderBy<T, Tkey1>(keySelector1).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
                    }
                }
            }
            // Reached only for selector patterns not handled above; any selectors given are then
            // ignored.
            if (pageSize == 0) {
                return this.m_database.GetTable<T>().Where<T>(predicate).ToList<T>();
            }
            else {
                return this.m_database.GetTable<T>().Where<T>(predicate).Skip<T>((pageNumber - 1) * pageSize).Take<T>(pageSize).ToList<T>();
            }
        }

        /// <summary>
        /// Loads the whole table into memory with no filter.
        /// </summary>
        public List<T> GetAll<T>() where T : class {
            return this.m_database.GetTable<T>().ToList<T>();
        }

        #endregion

        #region Method Insert

        /// <summary>
        /// SubmitChanges sends every pending change tracked by this context, not just this insert.
        /// </summary>
        public void Add<T>(T entity) where T : class {
            this.m_database.GetTable<T>().InsertOnSubmit(entity);
            this.m_database.SubmitChanges();
        }

        /// <summary>
        /// All entities are queued first and written in one SubmitChanges call.
        /// </summary>
        public void Add<T>(List<T> entityList) where T : class {
            this.m_database.GetTable<T>().InsertAllOnSubmit<T>(entityList);
            this.m_database.SubmitChanges();
        }

        #endregion

        #region Method Update

        /// <summary>
        /// Finds the first stored row matching the predicate and returns false when none exists.
        /// Otherwise it copies each public property of that row's runtime type from entity onto the
        /// tracked row, so change tracking sees the new values. It then submits and returns true.
        /// </summary>
        public bool Update<T>(T entity, Expression<Func<T, bool>> predicate) where T : class {
            T sour = this.m_database.GetTable<T>().Where<T>(predicate).FirstOrDefault<T>();
            if (sour == null) {
                return false;
            }
            // When entity is the tracked row itself (reference equality, unless T overrides
            // Equals), the copy is skipped, but the submit below still saves edits already made to
            // it.
            if (!sour.Equals(entity)) {
                System.Reflection.PropertyInfo[] properties = sour.GetType().GetProperties();
                foreach (System.Reflection.PropertyInfo CurrPropertyInfo in properties) {
                    CurrPropertyInfo.SetValue(sour, CurrPropertyInfo.GetValue(entity, null), null);
                }
            }
            this.m_database.SubmitChanges();
            return true;
        }

        #endregion

        #region Method Delete

        /// <summary>
        /// Count runs one query; DeleteAllOnSubmit then loads the matching rows again to delete
        /// them. The return value is the count taken before deletion, so 5 matches return 5. With
        /// no matches it returns 0 without submitting.
        /// </summary>
        public int Delete<T>(Expression<Func<T, bool>> predicate) where T : class {
            IQueryable<T> list = this.m_database.GetTable<T>().Where<T>(predicate);
            int affectedRowsCount = list.Count<T>();
            if (affectedRowsCount == 0) {
                return 0;
            }
            this.m_database.GetTable<T>().DeleteAllOnSubmit(list);
            this.m_database.SubmitChanges();
            return affectedRowsCount;
        }

        /// <summary>
        /// Deletes every row of T by loading the whole table. An empty table returns early without
        /// a submit.
        /// </summary>
        private void DeleteAll<T>() where T : class {
            Table<T> table = this.m_database.GetTable<T>();
            if (table.Count<T>() == 0) {
                return;
            }
            this.m_database.GetTable<T>().DeleteAllOnSubmit(table);
            this.m_database.SubmitChanges();
        }

        #endregion

        #region Method Other

        /// <summary>
        /// The count is computed by the database, not by loading rows.
        /// </summary>
        public int GetCount<T>(Expression<Func<T, bool>> predicate) where T : class {
            return this.m_database.GetTable<T>().Where<T>(predicate).Count<T>();
        }

        /// <summary>
        /// Saves edits made to entities this context tracks, such as rows obtained through
        /// GetTable, without going through Update.
        /// </summary>
        public void UpdateChanges() {
            this.m_database.SubmitChanges();
        }

        /// <summary>
        /// Returns the live table so callers can compose their own queries; the rows they get stay
        /// tracked by this context.
        /// </summary>
        public IQueryable<T> GetTable<T>() where T : class {
            return this.m_database.GetTable<T>();
        }

        /// <summary>
        /// Only drops the reference to the context; any method called afterwards dereferences null
        /// and throws.
        /// </summary>
        public void Dispose() {
            this.m_database = null;
        }

        /// <summary>
        /// Creates a LinqTransaction only when the context has no transaction or its transaction
        /// has lost its connection. Otherwise the existing Transaction field is kept. isLock is
        /// passed through unchanged.
        /// </summary>
        public void BeginTransaction(bool isLock = true) {
            if (this.m_database.Transaction == null || this.m_database.Transaction.Connection == null) {
                this.Transaction = new LinqTransaction<TDatabase>(this.m_database, isLock);
            }
        }

        /// <summary>
        /// Requires a prior BeginTransaction that set Transaction; otherwise this line throws
        /// NullReferenceException.
        /// </summary>
        public void CommitTransaction() {
            this.Transaction.CommitAndDispose();
        }

        /// <summary>
        /// DataContext.ExecuteQuery turns {0}, {1} placeholders in cmdText into parameters from
        /// cmdParms. The rows are read fully into a list here.
        /// </summary>
        public List<T> ExecuteQuery<T>(string cmdText, params object[] cmdParms) where T : class {
            return this.m_database.ExecuteQuery<T>(cmdText, cmdParms).ToList<T>();
        }

        /// <summary>
        /// Returns the affected-row count that DataContext.ExecuteCommand reports; placeholders
        /// work as in ExecuteQuery.
        /// </summary>
        public int ExecuteCommand(string cmdText, params object[] cmdParms) {
            return this.m_database.ExecuteCommand(cmdText, cmdParms);
        }

        #endregion
	}
}
