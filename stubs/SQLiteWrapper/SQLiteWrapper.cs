// Stands in for the suite's SQLite wrapper library (ZalriLio.SQLiteWrapper): command and parameter
// wrappers over the served System.Data.SQLite.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace ZalriLio.SQLiteWrapper
{
    public sealed class SQLiteCommandWrapper : IDbCommand
    {
        private readonly SQLiteCommand m_Command;
        private readonly SQLiteParameterCollectionWrapper m_Parameters;

        public SQLiteCommandWrapper(SQLiteCommand command)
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

        // As an IDbCommand (what the engine's DataConvert reads parameter values through) the
        // wrapper is the command it wraps.
        IDbConnection IDbCommand.Connection { get { return m_Command.Connection; } set { m_Command.Connection = (SQLiteConnection)value; } }
        int IDbCommand.CommandTimeout { get { return m_Command.CommandTimeout; } set { m_Command.CommandTimeout = value; } }
        CommandType IDbCommand.CommandType { get { return m_Command.CommandType; } set { m_Command.CommandType = value; } }
        IDataParameterCollection IDbCommand.Parameters { get { return m_Command.Parameters; } }
        UpdateRowSource IDbCommand.UpdatedRowSource { get { return m_Command.UpdatedRowSource; } set { m_Command.UpdatedRowSource = value; } }
        void IDbCommand.Cancel() { m_Command.Cancel(); }
        IDbDataParameter IDbCommand.CreateParameter() { return m_Command.CreateParameter(); }
        IDataReader IDbCommand.ExecuteReader(CommandBehavior behavior) { return m_Command.ExecuteReader(behavior); }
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

        public SQLiteParameterWrapper Add(string parameterName, DbType dbType)
        {
            SQLiteParameterWrapper parameter = new SQLiteParameterWrapper(new SQLiteParameter(parameterName, dbType));
            Add(parameter);
            return parameter;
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

        public SQLiteParameterWrapper(DbType dbType, object value)
            : this(new SQLiteParameter(dbType, value))
        {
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
