/*
 * Owns the one SQLite connection and runs every statement through it under
 * SQLiteCommon.TransactionLock. RunInTransaction opens a transaction that nested calls join, and
 * every command created while it runs is attached to it. ExecuteNonQuery and Query build
 * parameterized commands, time them through SQLiteListener, and return the affected count or the
 * fully read rows. Open must come before any statement, because the connection accessor throws
 * while the database is closed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Runtime.CompilerServices;

namespace Zaldato.DB.SQLiteDB
{
    sealed class SQLiteOperator
    {
        /// <summary>
        /// Created on first access; the synchronized getter keeps concurrent first calls from
        /// building two instances.
        /// </summary>
        private static SQLiteOperator _instance = null;
        private string password = null;
        private string dbPath = null;
        /// <summary>
        /// Set only while RunInTransaction runs; CreateCommand attaches every command to it.
        /// </summary>
        private SQLiteTransaction sqliteTrans = null;
        private SQLiteConnection sqliteConn = null;
        /// <summary>
        /// Marks an active transaction, so an inner RunInTransaction on the same thread joins it
        /// rather than starting a second one.
        /// </summary>
        private bool isRunTrans = false;
        private bool isOpen = false;

        public static SQLiteOperator Instance
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _instance ?? (_instance = new SQLiteOperator()); }
        }

        public bool IsOpen
        {
            get { return isOpen; }
        }

        public string DBPath
        {
            get { return dbPath; }
        }

        /// <summary>
        /// Opens (and creates) the database file; the one connection serves every statement.
        /// </summary>
        public void Open(string path)
        {
            // Holding the lock keeps statements on other threads from seeing a half-opened
            // connection.
            lock (SQLiteCommon.TransactionLock)
            {
                // The folder must exist before SQLite can create the file in it.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                // With pooling off, closing the connection releases the file instead of keeping it
                // in a pool.
                var builder = new SQLiteConnectionStringBuilder { DataSource = path, Pooling = false };
                sqliteConn = new SQLiteConnection(builder.ToString());
                sqliteConn.Open();
                dbPath = path;
                isOpen = true;
            }
        }

        public void Close()
        {
            lock (SQLiteCommon.TransactionLock)
            {
                // Close can be called when nothing was opened; it still clears the state.
                if (sqliteConn != null)
                {
                    sqliteConn.Close();
                    sqliteConn.Dispose();
                    sqliteConn = null;
                }
                isOpen = false;
                dbPath = null;
            }
        }

        /// <summary>
        /// Runs the work inside one transaction; an exception rolls it back and is rethrown.
        /// </summary>
        public T RunInTransaction<T>(Func<T> work)
        {
            lock (SQLiteCommon.TransactionLock)
            {
                // The lock is re-entrant for the same thread, so nesting reaches this branch. The
                // inner work commits or rolls back with the outer transaction, and its exception
                // propagates to the outer catch.
                if (isRunTrans)
                {
                    return work();
                }
                // Connection throws here when the database is closed, before isRunTrans is set, so
                // no state needs undoing.
                sqliteTrans = Connection.BeginTransaction();
                isRunTrans = true;
                try
                {
                    T result = work();
                    sqliteTrans.Commit();
                    return result;
                }
                catch
                {
                    sqliteTrans.Rollback();
                    throw;
                }
                finally
                {
                    // The state is cleared in every case so the next call starts a fresh
                    // transaction.
                    sqliteTrans.Dispose();
                    sqliteTrans = null;
                    isRunTrans = false;
                }
            }
        }

        public int ExecuteNonQuery(string sql, IList<object> values = null)
        {
            // Another thread waits here until a running transaction finishes, so its statement
            // cannot land inside that transaction.
            lock (SQLiteCommon.TransactionLock)
            {
                using (var cmd = CreateCommand(sql, values))
                {
                    // Mark times the statement and logs it when it runs longer than one second.
                    return SQLiteListener.Mark(sql, () => cmd.ExecuteNonQuery());
                }
            }
        }

        /// <summary>
        /// Reads every row of the query as column name to value (DBNull as null).
        /// </summary>
        public List<Dictionary<string, object>> Query(string sql, IList<object> values = null)
        {
            lock (SQLiteCommon.TransactionLock)
            {
                using (var cmd = CreateCommand(sql, values))
                {
                    // All rows are read and the reader is closed before the lock is released.
                    return SQLiteListener.Mark(sql, () =>
                    {
                        var rows = new List<Dictionary<string, object>>();
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                rows.Add(reader.ReadRow());
                            }
                        }
                        return rows;
                    });
                }
            }
        }

        private SQLiteConnection Connection
        {
            get
            {
                // The check turns use before Open or after Close into a clear error rather than a
                // failure inside the driver.
                if (!isOpen)
                {
                    throw new InvalidOperationException("The database is not open");
                }
                return sqliteConn;
            }
        }

        private SQLiteCommand CreateCommand(string sql, IList<object> values)
        {
            // Outside a transaction, sqliteTrans is null and each statement commits on its own.
            var cmd = new SQLiteCommand(sql, Connection, sqliteTrans);
            cmd.AddValues(values);
            return cmd;
        }
    }
}
