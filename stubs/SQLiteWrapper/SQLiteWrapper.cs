// Stands in for the suite's SQLite wrapper library (ZalriLio.SQLiteWrapper): a connection that holds
// a per-file lock while open, and command and parameter wrappers, over the served System.Data.SQLite.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace ZalriLio.SQLiteWrapper
{
    public static class SQLiteUtilities
    {
        public static LockedSqliteConnection CreateConnection(string path)
        {
            return new LockedSqliteConnection(path);
        }

        public static bool DatabaseExists(string path)
        {
            return File.Exists(path);
        }

        public static SQLiteCommandWrapper CreateCommand(LockedSqliteConnection connection)
        {
            return connection.CreateCommand();
        }

        public static SQLiteCommandWrapper CreateCommand(this string commandText, LockedSqliteConnection connection)
        {
            SQLiteCommandWrapper command = connection.CreateCommand();
            command.CommandText = commandText;
            return command;
        }
    }

    /// <summary>
    /// A connection to one database file. While it is open it holds that file's lock, so other
    /// threads of this process wait for it to be disposed.
    /// </summary>
    public sealed class LockedSqliteConnection : IDisposable
    {
        private static readonly Dictionary<string, object> s_Locks = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        private readonly SQLiteConnection m_Connection;
        private readonly object m_Lock;
        private bool m_Locked;

        public LockedSqliteConnection(string path)
        {
            string fullPath = Path.GetFullPath(path);
            lock (s_Locks)
            {
                if (!s_Locks.TryGetValue(fullPath, out m_Lock))
                {
                    m_Lock = new object();
                    s_Locks.Add(fullPath, m_Lock);
                }
            }
            m_Connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = fullPath }.ConnectionString);
        }

        public void Open()
        {
            if (!m_Locked)
            {
                System.Threading.Monitor.Enter(m_Lock);
                m_Locked = true;
            }
            m_Connection.Open();
        }

        public IDbTransaction BeginTransaction()
        {
            return m_Connection.BeginTransaction();
        }

        public SQLiteCommandWrapper CreateCommand()
        {
            return new SQLiteCommandWrapper(m_Connection.CreateCommand());
        }

        public int CreateAndExecuteNonQueryCommand(string commandText)
        {
            using (SQLiteCommandWrapper command = CreateCommand())
            {
                command.CommandText = commandText;
                return command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            m_Connection.Dispose();
            if (m_Locked)
            {
                m_Locked = false;
                System.Threading.Monitor.Exit(m_Lock);
            }
        }
    }

    public sealed class SQLiteCommandWrapper : IDisposable
    {
        private readonly SQLiteCommand m_Command;
        private readonly SQLiteParameterCollectionWrapper m_Parameters;

        internal SQLiteCommandWrapper(SQLiteCommand command)
        {
            m_Command = command;
            m_Parameters = new SQLiteParameterCollectionWrapper(command.Parameters);
        }

        public string CommandText
        {
            get { return m_Command.CommandText; }
            set { m_Command.CommandText = value; }
        }

        public IDbTransaction Transaction
        {
            get { return m_Command.Transaction; }
            set { m_Command.Transaction = (SQLiteTransaction)value; }
        }

        public SQLiteParameterCollectionWrapper Parameters
        {
            get { return m_Parameters; }
        }

        public SQLiteParameterWrapper CreateParameter()
        {
            return new SQLiteParameterWrapper(m_Command.CreateParameter());
        }

        public void Prepare()
        {
            m_Command.Prepare();
        }

        public int ExecuteNonQuery()
        {
            return m_Command.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return m_Command.ExecuteScalar();
        }

        public IDataReader ExecuteReader()
        {
            return m_Command.ExecuteReader();
        }

        public void Dispose()
        {
            m_Command.Dispose();
        }
    }

    public sealed class SQLiteParameterCollectionWrapper
    {
        private readonly SQLiteParameterCollection m_Parameters;
        private readonly List<SQLiteParameterWrapper> m_Wrappers = new List<SQLiteParameterWrapper>();

        internal SQLiteParameterCollectionWrapper(SQLiteParameterCollection parameters)
        {
            m_Parameters = parameters;
        }

        public SQLiteParameterWrapper this[int index]
        {
            get { return m_Wrappers[index]; }
        }

        public int Count
        {
            get { return m_Wrappers.Count; }
        }

        public void Add(SQLiteParameterWrapper parameter)
        {
            m_Parameters.Add(parameter.Parameter);
            m_Wrappers.Add(parameter);
        }

        public SQLiteParameterWrapper AddWithValue(string parameterName, object value)
        {
            SQLiteParameterWrapper parameter = new SQLiteParameterWrapper(m_Parameters.AddWithValue(parameterName, value));
            m_Wrappers.Add(parameter);
            return parameter;
        }
    }

    public sealed class SQLiteParameterWrapper
    {
        internal readonly SQLiteParameter Parameter;

        internal SQLiteParameterWrapper(SQLiteParameter parameter)
        {
            Parameter = parameter;
        }

        public string ParameterName
        {
            get { return Parameter.ParameterName; }
            set { Parameter.ParameterName = value; }
        }

        public object Value
        {
            get { return Parameter.Value; }
            set { Parameter.Value = value; }
        }

        public DbType DbType
        {
            get { return Parameter.DbType; }
            set { Parameter.DbType = value; }
        }
    }
}
