// Stands in for Devart.Data.Oracle.OracleCommand: it holds its text and parameters; running it
// needs an open connection, which no server here gives.
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Data.Oracle
{
    public class OracleCommand : DbCommand
    {
        readonly OracleParameterCollection m_Parameters = new OracleParameterCollection();

        public OracleCommand()
        {
        }

        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OracleConnection Connection { get; set; }
        protected override DbConnection DbConnection { get => Connection; set => Connection = (OracleConnection)value; }
        protected override DbParameterCollection DbParameterCollection => m_Parameters;
        public new OracleParameterCollection Parameters => m_Parameters;
        protected override DbTransaction DbTransaction { get; set; }

        void EnsureOpen()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The connection is not open.");
        }

        public override void Cancel()
        {
        }

        public override int ExecuteNonQuery()
        {
            EnsureOpen();
            return 0;
        }

        public override object ExecuteScalar()
        {
            EnsureOpen();
            return null;
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter() => new OracleParameter();

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            EnsureOpen();
            return null;
        }
    }

    public class OracleParameter : DbParameter
    {
        public OracleParameter()
        {
        }

        public OracleParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override string SourceColumn { get; set; }
        public override object Value { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override int Size { get; set; }
        public override void ResetDbType() => DbType = DbType.String;
    }

    public class OracleParameterCollection : DbParameterCollection
    {
        readonly System.Collections.Generic.List<DbParameter> m_Items = new System.Collections.Generic.List<DbParameter>();

        public override int Count => m_Items.Count;
        public override object SyncRoot => m_Items;
        public override int Add(object value) { m_Items.Add((DbParameter)value); return m_Items.Count - 1; }
        public OracleParameter Add(string name, object value) { var p = new OracleParameter(name, value); m_Items.Add(p); return p; }
        public override void AddRange(Array values) { foreach (var v in values) Add(v); }
        public override void Clear() => m_Items.Clear();
        public override bool Contains(object value) => m_Items.Contains((DbParameter)value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((System.Collections.ICollection)m_Items).CopyTo(array, index);
        public override System.Collections.IEnumerator GetEnumerator() => m_Items.GetEnumerator();
        public override int IndexOf(object value) => m_Items.IndexOf((DbParameter)value);
        public override int IndexOf(string parameterName) => m_Items.FindIndex(p => p.ParameterName == parameterName);
        public override void Insert(int index, object value) => m_Items.Insert(index, (DbParameter)value);
        public override void Remove(object value) => m_Items.Remove((DbParameter)value);
        public override void RemoveAt(int index) => m_Items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => m_Items.RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => m_Items[index];
        protected override DbParameter GetParameter(string parameterName) => m_Items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => m_Items[index] = value;
        protected override void SetParameter(string parameterName, DbParameter value) => m_Items[IndexOf(parameterName)] = value;
    }
}
