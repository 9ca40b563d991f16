using System.Data.SqlTypes;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A forward-only set of rows read from the system views (live server, backup or cached
    /// results): values by column name or ordinal.
    /// </summary>
    internal interface IResultSet
    {
        bool Read();
        string Description { get; }
        int FieldCount { get; }
        bool HasColumn(string name);
        int GetOrdinal(string name);
        bool NextResult();
        object GetValue(string name);
        object this[string name] { get; }
        object GetValue(int i);
        void Close();
        string GetFieldName(int i);
        object this[int i] { get; }
        SqlDecimal GetSqlDecimal(int i);
        long GetBytes(int i, long dataIndex, byte[] buffer, int bufferIndex, int length);
    }
}
