using System;
using System.Collections.Generic;
using System.Data;

namespace ZalriLio.Oracle.Utils.DataReaders
{
    /// <summary>
    /// An IDataReader over rows held in memory: one or more named result sets of object[] rows,
    /// all with the columns that the ordinal map names (column name to index).
    /// </summary>
    public class ArrayDataReader : IDataReader
    {
        private readonly IList<KeyValuePair<string, IList<object[]>>> m_ResultSets;
        private readonly IDictionary<string, int> m_Ordinals;
        private int m_ResultSet;
        private int m_Row = -1;

        public ArrayDataReader(IList<KeyValuePair<string, IList<object[]>>> resultSets, IDictionary<string, int> ordinals)
        {
            m_ResultSets = resultSets ?? throw new ArgumentNullException(nameof(resultSets));
            m_Ordinals = ordinals ?? throw new ArgumentNullException(nameof(ordinals));
        }

        private object[] CurrentRow
        {
            get
            {
                if (IsClosed || m_ResultSet >= m_ResultSets.Count || m_Row < 0 || m_Row >= m_ResultSets[m_ResultSet].Value.Count)
                    throw new InvalidOperationException("No current row.");
                return m_ResultSets[m_ResultSet].Value[m_Row];
            }
        }

        public bool Read()
        {
            if (IsClosed || m_ResultSet >= m_ResultSets.Count)
                return false;
            return ++m_Row < m_ResultSets[m_ResultSet].Value.Count;
        }

        public bool NextResult()
        {
            m_Row = -1;
            return !IsClosed && ++m_ResultSet < m_ResultSets.Count;
        }

        public void Close() => IsClosed = true;
        public void Dispose() => Close();
        public int Depth => 0;
        public bool IsClosed { get; private set; }
        public int RecordsAffected => -1;
        public DataTable GetSchemaTable() => throw new NotSupportedException();
        public int FieldCount => m_Ordinals.Count;
        public object this[int i] => GetValue(i);
        public object this[string name] => GetValue(GetOrdinal(name));
        public object GetValue(int i) => CurrentRow[i];
        public bool IsDBNull(int i) => GetValue(i) == null || GetValue(i) is DBNull;

        public int GetValues(object[] values)
        {
            var n = Math.Min(values.Length, FieldCount);
            Array.Copy(CurrentRow, values, n);
            return n;
        }

        public int GetOrdinal(string name)
        {
            if (!m_Ordinals.TryGetValue(name, out var ordinal))
                throw new IndexOutOfRangeException(name);
            return ordinal;
        }

        public string GetName(int i)
        {
            foreach (var pair in m_Ordinals)
                if (pair.Value == i)
                    return pair.Key;
            throw new IndexOutOfRangeException(i.ToString());
        }

        public Type GetFieldType(int i) => GetValue(i)?.GetType() ?? typeof(object);
        public string GetDataTypeName(int i) => GetFieldType(i).Name;
        public bool GetBoolean(int i) => Convert.ToBoolean(GetValue(i));
        public byte GetByte(int i) => Convert.ToByte(GetValue(i));
        public char GetChar(int i) => Convert.ToChar(GetValue(i));
        public Guid GetGuid(int i) => (Guid) GetValue(i);
        public short GetInt16(int i) => Convert.ToInt16(GetValue(i));
        public int GetInt32(int i) => Convert.ToInt32(GetValue(i));
        public long GetInt64(int i) => Convert.ToInt64(GetValue(i));
        public float GetFloat(int i) => Convert.ToSingle(GetValue(i));
        public double GetDouble(int i) => Convert.ToDouble(GetValue(i));
        public string GetString(int i) => (string) GetValue(i);
        public decimal GetDecimal(int i) => Convert.ToDecimal(GetValue(i));
        public DateTime GetDateTime(int i) => Convert.ToDateTime(GetValue(i));
        public IDataReader GetData(int i) => throw new NotSupportedException();
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => throw new NotSupportedException();
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => throw new NotSupportedException();
    }
}
