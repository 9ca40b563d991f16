using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using ZalriLio.SQLiteWrapper;

namespace ZalriLio.SQLBackup.Engine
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
    /// A connection to one local cache file. While it is open it holds that file's lock, so other
    /// threads of this process wait for it to be disposed.
    /// </summary>
    public sealed class LockedSqliteConnection : IDisposable, ICommandExecutable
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

}
