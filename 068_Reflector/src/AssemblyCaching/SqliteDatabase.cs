/*
 * Wraps one SQLite connection to a cache database at the path TempFolders.GetTempFolder returns.
 * The constructor ensures the cache folder, opens the connection and runs three setup statements.
 * GetConnection reopens the connection whenever it is not open. Commands take positional
 * parameters typed from each argument's runtime class and run under a shared lock, and results
 * come back as DatabaseResult values.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Data.SqlClient;
using ZalriLio.Reflector.Addin.Engine;
using LoggingSupport;
using App.Resources;
using AppSupport;

namespace AssemblyCaching {
    internal class SqliteDatabase : IDisposable {
        public SqliteDatabase() {
            TempFolders.EnsureCacheFolder();
            this.databasePath = TempFolders.GetTempFolder();
            this.OpenConnection();
        }

        /// <summary>
        /// Any open failure other than a busy error is logged, then the database file is deleted
        /// and a fresh one is opened in its place. On a busy error the method returns at once,
        /// before the setup statements.
        /// </summary>
        private void OpenConnection() {
            try {
                this.connection = new SQLiteConnection((string)StringTable2.ReadFragment56616Len24() + this.databasePath);
                this.connection.Open();
            } catch (SQLiteException ex) {
                if (ex.ErrorCode == SQLiteErrorCode.Busy) {
                    return;
                }
                SqliteDatabase.log.Warn(StringTable2.ReadFragment56228Len56(), ex);
                System.IO.File.Delete(this.databasePath);
                this.connection = new SQLiteConnection((string)StringTable2.ReadFragment56616Len24() + this.databasePath);
                this.connection.Open();
            }
            // The setup statements run on every open, including reopens from GetConnection.
            // Execute rethrows their failures.
            this.Execute((string)StringTable2.ReadFragment55440Len144(), new object[]
            {
            });
            this.Execute((string)StringTable2.ReadFragment53078Len178(), new object[]
            {
            });
            this.Execute((string)StringTable2.ReadFragment50966Len190(), new object[]
            {
            });
        }

        /// <summary>
        /// Exceptions from disposal are swallowed and the field is nulled, so a second Dispose does
        /// nothing.
        /// </summary>
        public void Dispose() {
            try {
                if (this.connection != null) {
                    this.connection.Dispose();
                    this.connection = null;
                }
            } catch {
            }
            GC.SuppressFinalize(this);
        }

        private void Close() {
            if (this.connection != null) {
                this.connection.Close();
                this.connection = null;
            }
        }

        /// <summary>
        /// A connection that is not open is closed, ignoring DbException, and then rebuilt by
        /// OpenConnection.
        /// </summary>
        private SQLiteConnection GetConnection() {
    if (this.connection.State != ConnectionState.Open) {
        try {
            this.Close();
        } catch (DbException) {
        }

        this.OpenConnection();
    }
    return this.connection;
}

        /// <summary>
        /// Only one transaction may be open. A second call before CommitTransaction, or a busy
        /// database, throws TransactionStateException. Commands created meanwhile join the
        /// transaction through CreateCommand.
        /// </summary>
        public void BeginTransaction2() {
            if (this.transaction != null) {
                throw new TransactionStateException((string)StringTable2.ReadFragment81904Len64());
            }
            try {
                this.transaction = this.GetConnection().BeginTransaction();
            } catch (SQLiteException ex) {
                if (ex.ErrorCode == SQLiteErrorCode.Busy) {
                    throw new TransactionStateException((string)StringTable2.ReadFragment178184Len34());
                }
            }
        }

        /// <summary>
        /// Requires an open transaction, and clears it so BeginTransaction2 can start another.
        /// </summary>
        public void CommitTransaction() {
            this.transaction.Commit();
            this.transaction = null;
        }

        /// <summary>
        /// Each parameter is named by a fixed prefix plus its index, so (id, name) get suffixes 0
        /// and 1. Its type comes from matching the runtime type name against six names: Binary,
        /// Guid, String, Int32, DateTime or Boolean. Any other type throws ApplicationException,
        /// and Guids are first turned into text in a fixed format.
        /// </summary>
        private DbCommand CreateCommand(string sql, object[] parameters) {
            SQLiteCommand sqliteCommand = new SQLiteCommand(sql, this.GetConnection(), this.transaction);
            for (int i = 0; i < parameters.Length; i++) {
                object parameter = parameters[i];
                string name = parameter.GetType().Name;
                DbType value;
                if (name == (string)StringTable2.ReadFragment177820Len12()) {
                    value = DbType.Binary;
                } else if (name == (string)StringTable2.ReadFragment26144Len8()) {
                    value = DbType.Guid;
                    parameter = ((Guid) parameter).ToString((string)StringTable2.ReadFragment302Len2());
                } else if (name == (string)StringTable2.ReadFragment22370Len12()) {
                    value = DbType.String;
                } else if (name == (string)StringTable2.ReadFragment90410Len10()) {
                    value = DbType.Int32;
                } else if (name == (string)StringTable2.ReadFragment26588Len16()) {
                    value = DbType.DateTime;
                } else if (name == (string)StringTable2.ReadFragment115686Len14()) {
                    value = DbType.Boolean;
                } else {
                    throw new ApplicationException((string)StringTable2.ReadFragment62882Len54() + parameter.GetType().Name);
                }
                sqliteCommand.Parameters.Add((string)StringTable2.ReadFragment23226Len2() + i.ToString(), value).Value = parameter;
            }
            return sqliteCommand;
        }

        /// <summary>
        /// On SqlException with a connection no longer open, the connection is closed and reopened,
        /// and the call is retried once if it reopened. Otherwise the exception is rethrown.
        /// </summary>
        private static T ExecuteCommand<T>(DbCommand command, CommandFunc<T> commandFunc) {
            try {
                return commandFunc();
            } catch (SqlException) {
                if (command.Connection.State != ConnectionState.Open) {
                    command.Connection.Close();
                    command.Connection.Open();
                    if (command.Connection.State == ConnectionState.Open) {
                        return commandFunc();
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// Any failure is rethrown to the caller, and a success value is dropped.
        /// </summary>
        public void Execute(string sql, object[] parameters) {
            this.ExecuteNonQueryResult(sql, parameters).GetValue(new Action<int>(HelpfulFunctions.NoOp),
                new Action<Exception>(HelpfulFunctions.Throw));
        }

        /// <summary>
        /// Every exception, including an unsupported parameter type, is returned as a failed result
        /// rather than thrown.
        /// </summary>
        public DatabaseResult<int> ExecuteNonQueryResult(string sql, object[] parameters) {
            object obj = this.syncRoot;
            lock (obj) {
                try {
                    using (DbCommand dbCommand = this.CreateCommand(sql, parameters)) {
                        return new DatabaseResult<int>(SqliteDatabase.ExecuteCommand<int>(dbCommand, new CommandFunc<int>(dbCommand.ExecuteNonQuery)));
                    }
                } catch (Exception exception) {
                    return new DatabaseResult<int>(exception);
                }
            }
        }

        /// <summary>
        /// The reader delegate runs while the lock is held and the data reader is open, so it must
        /// read all the rows it needs before returning.
        /// </summary>
        public DatabaseResult<T> Query<T>(string sql, RowReader<DbDataReader, T> reader, object[] parameters) {
            T t;
            try {
                object obj = this.syncRoot;
                lock (obj) {
                    using (DbCommand dbCommand = this.CreateCommand(sql, parameters)) {
                        using (DbDataReader dbDataReader = SqliteDatabase.ExecuteCommand<DbDataReader>(dbCommand, new CommandFunc<DbDataReader>(dbCommand.ExecuteReader))) {
                            t = reader(dbDataReader);
                        }
                    }
                }
            } catch (Exception exception) {
                return new DatabaseResult<T>(exception);
            }
            return new DatabaseResult<T>(t);
        }

        static SqliteDatabase() {
            SqliteDatabase.log = LogService2.GetLogger((string)StringTable2.ReadFragment44192Len78());
        }

        private static readonly log4net.ILog log;

        private SQLiteConnection connection;

        /// <summary>
        /// Taken by ExecuteNonQueryResult and Query only. BeginTransaction2 and CommitTransaction
        /// do not take it.
        /// </summary>
        private readonly object syncRoot = new object();

        private readonly string databasePath;

        /// <summary>
        /// Non-null only between BeginTransaction2 and CommitTransaction, and attached to every
        /// command created in that span.
        /// </summary>
        private SQLiteTransaction transaction;
    }
}
