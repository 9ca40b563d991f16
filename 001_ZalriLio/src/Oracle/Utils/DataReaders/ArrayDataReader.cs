using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Oracle.Utils.DataReaders
{
    /// <summary>
    /// A reader over result sets given in memory: each pair is a result's name and its rows, and
    /// the columns' names map to their positions in a row. NextResult moves to the next set.
    /// </summary>
    public sealed class ArrayDataReader : ArrayDataReaderBase
    {
        private readonly IList<KeyValuePair<string, IList<object[]>>> m_Results;
        private readonly IDictionary<string, int> m_Ordinals;
        private int m_Result;
        private int m_Row = -1;

        public ArrayDataReader(IList<KeyValuePair<string, IList<object[]>>> results, IDictionary<string, int> ordinals)
        {
            m_Results = results;
            m_Ordinals = ordinals;
        }

        private IList<object[]> Rows => m_Result < m_Results.Count ? m_Results[m_Result].Value : new object[0][];

        public override int FieldCount => m_Ordinals.Count;

        public override int GetOrdinal(string name)
        {
            int ordinal;
            if (m_Ordinals.TryGetValue(name, out ordinal))
                return ordinal;
            return m_Ordinals.First(pair => string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        }

        public override string GetName(int i) => m_Ordinals.First(pair => pair.Value == i).Key;

        /// <summary>
        /// The type of the column's first non-null value in the current result, else object.
        /// </summary>
        public override Type GetFieldType(int i) => Rows.Select(row => row[i]).FirstOrDefault(value => value != null)?.GetType() ?? typeof(object);

        public override bool NextResult()
        {
            m_Row = -1;
            return ++m_Result < m_Results.Count;
        }

        protected override bool NextRow(out object[] data)
        {
            if (++m_Row < Rows.Count)
            {
                data = Rows[m_Row];
                return true;
            }
            data = null;
            return false;
        }
    }
}
