// This file contains the implementation for the FieldPairs class.  The commonly used stuff 
// is right at the top of the file.  

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

namespace ZalriLio.SQLDataCompare.Engine
{
    [Serializable]
    public sealed class FieldPair : ISerializable
    {
        private readonly DalbeBex.Engine.Model.IndexField m_Field1;
        private readonly DalbeBex.Engine.Model.IndexField m_Field2;
        /// <summary>
        /// Derived from the two fields by SetProperties rather than passed in or serialized, so
        /// they are recomputed whenever a pair is built or deserialized.
        /// </summary>
        private ResultsStore.FieldType m_Type1;
        private ResultsStore.FieldType m_Type2;
        private DalbeBex.Engine.SqlType m_SqlType1;
        private DalbeBex.Engine.SqlType m_SqlType2;
        private bool m_Unicode1;
        private bool m_Unicode2;
        private bool m_NeedsCast1;
        private bool m_NeedsCast2;

        // These keep track of ordinals for efficiency.
        private readonly int m_Ordinal1;
        private readonly int m_Ordinal2;
        private readonly bool m_Matching;

        // This is the field number in the original results grid, we need it to pull out
        // the original data from the database without having to escape the column names
        // and fully qualify the table name.
        readonly int m_FieldNumber;

        /// <summary>
        /// Set Type1, Type2, SqlType1, SqlType2, Unicode1, Unicode2, Cast1 and Cast2 based on m_Field1 and m_Field2;
        /// </summary>
        void SetProperties()
        {
            // Field falls back to the other side when one field is null, so a one-sided pair gets
            // identical type, Unicode and cast settings on both sides, all taken from the field
            // that exists.
            var field1 = Field(false);
            var field2 = Field(true);

            m_Type1 = TypeMapping.GetFieldType(field1);
            m_Type2 = TypeMapping.GetFieldType(field2);

            m_SqlType1 = TypeMapping.GetSqlType(field1);
            m_SqlType2 = TypeMapping.GetSqlType(field2);

            // A side is Unicode when its SQL type is one of NText, NChar, Xml, SysName, Table or
            // NVarchar.
            m_Unicode1 = m_SqlType1 == DalbeBex.Engine.SqlType.NText ||
                    m_SqlType1 == DalbeBex.Engine.SqlType.NChar ||
                    m_SqlType1 == DalbeBex.Engine.SqlType.Xml ||
                    m_SqlType1 == DalbeBex.Engine.SqlType.SysName ||
                    m_SqlType1 == DalbeBex.Engine.SqlType.Table ||
                    m_SqlType1 == DalbeBex.Engine.SqlType.NVarchar;
            //Fields that are non-ASCII will have to be cast
            m_NeedsCast1 = m_Unicode1 || (!string.IsNullOrEmpty(field1.Field.Collation) && !field1.Field.Collation.StartsWith("Latin1") && field1.Field.Collation.IndexOf("_CP1_") == -1);

            m_Unicode2 = m_SqlType2 == DalbeBex.Engine.SqlType.NText ||
                    m_SqlType2 == DalbeBex.Engine.SqlType.NChar ||
                    m_SqlType2 == DalbeBex.Engine.SqlType.Xml ||
                    m_SqlType2 == DalbeBex.Engine.SqlType.SysName ||
                    m_SqlType2 == DalbeBex.Engine.SqlType.Table ||
                    m_SqlType2 == DalbeBex.Engine.SqlType.NVarchar;
            //Fields that are non-ASCII will have to be cast
            m_NeedsCast2 = m_Unicode2 || (!string.IsNullOrEmpty(field2.Field.Collation) && !field2.Field.Collation.StartsWith("Latin1") && field2.Field.Collation.IndexOf("_CP1_") == -1);
        }

        internal FieldPair(DalbeBex.Engine.Model.IndexField field1, DalbeBex.Engine.Model.IndexField field2, int Ordinal1, int Ordinal2, bool matching, int fieldNumber)
        {
            m_Field1 = field1;
            m_Field2 = field2;
            m_Ordinal1 = Ordinal1;
            m_Ordinal2 = Ordinal2;
            m_Matching = matching;
            m_FieldNumber = fieldNumber;
            // Must run after m_Field1 and m_Field2 are assigned, because it reads them through
            // Field.
            SetProperties();
        }


        // Implementation of ISerializable
        public void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentException("Argument must not be null", "info");
            }
            // Only the fields, ordinals, matching flag and field number are written; the keys "f1"
            // to "fn" must match those read by the deserializing constructor below.
            info.AddValue("f1", Field1);
            info.AddValue("f2", Field2);
            info.AddValue("o1", OrdinalInResults1);
            info.AddValue("o2", OrdinalInResults2);
            info.AddValue("ma", Matching);
            info.AddValue("fn", FieldNumber);
        }

        internal FieldPair(SerializationInfo info, StreamingContext context)
        {
            m_Field1 = (DalbeBex.Engine.Model.IndexField)info.GetValue("f1", typeof(DalbeBex.Engine.Model.IndexField));
            m_Field2 = (DalbeBex.Engine.Model.IndexField)info.GetValue("f2", typeof(DalbeBex.Engine.Model.IndexField));
            // Restores the derived type and cast data, which GetObjectData does not write; it
            // needs only the two fields, so it can run before the ordinals are read.
            SetProperties();
            m_Ordinal1 = info.GetInt32("o1");
            m_Ordinal2 = info.GetInt32("o2");
            m_Matching = info.GetBoolean("ma");
            m_FieldNumber = info.GetInt32("fn");
        }

        /// <summary>
        /// Returns m_Field2 when side two is asked for and exists, or when side one is asked for
        /// but is missing; otherwise m_Field1, so the result is null only if both fields are null.
        /// </summary>
        public DalbeBex.Engine.Model.IndexField Field(bool onTwo)
        {
            if (onTwo && (Field2 != null) || (onTwo == false && Field1 == null))
                return m_Field2;
            return m_Field1;
        }
        /// <summary>
        /// Gives the PseudoNameOrQualifiedName of the requested side, copying the other side's name
        /// when one field is null; with both null it returns an empty string.
        /// </summary>
        public string EscapedFieldName(bool onTwo)
        {
            string s1 = "";
            string s2 = "";
            if (Field1 != null)
            {
                s1 = Field1.PseudoNameOrQualifiedName;
                s2 = s1;
            }
            if (Field2 != null)
            {
                s2 = Field2.PseudoNameOrQualifiedName;
                if (s1.Length == 0)
                    s1 = s2;
            }
            return onTwo ? s2 : s1;
        }
        public DalbeBex.Engine.Model.IndexField Field1 => m_Field1;
        public DalbeBex.Engine.Model.IndexField Field2 => m_Field2;
        public int OrdinalInResults1 => m_Ordinal1;
        public int OrdinalInResults2 => m_Ordinal2;
        public ResultsStore.FieldType Type(bool onTwo) => onTwo ? Type2 : Type1;
        public ResultsStore.FieldType Type1 => m_Type1;
        public ResultsStore.FieldType Type2 => m_Type2;
        public bool Matching => m_Matching;
        public DalbeBex.Engine.SqlType SqlType1 => m_SqlType1;
        public DalbeBex.Engine.SqlType SqlType2 => m_SqlType2;
        internal int FieldNumber => m_FieldNumber;

        /// <summary>
        /// The bool overload maps true to Second and false to First, so both overloads read the
        /// same SqlType1 and SqlType2 values.
        /// </summary>
        public DalbeBex.Engine.SqlType SqlType(bool onTwo) => onTwo ? SqlType(FieldPreference.Second) : SqlType(FieldPreference.First);

        public enum FieldPreference
        {
            First,
            Second
        }

        public DalbeBex.Engine.SqlType SqlType(FieldPreference pref)
        {
            return (pref == FieldPreference.Second) ? SqlType2 : SqlType1;
        }

        public bool IsUnicode(bool onTwo) => onTwo ? m_Unicode2 : m_Unicode1;

        internal bool NeedsCast(bool onTwo) => onTwo ? m_NeedsCast2 : m_NeedsCast1;
    }

    /// <summary>
    /// Keeps the pairs in insertion order in a list and also indexes them by field name, with a
    /// cached column count that every change invalidates.
    /// </summary>
    [Serializable]
    public sealed class FieldPairs : IEnumerable<FieldPair>, ISerializable
    {
        private readonly List<FieldPair> m_FieldPairs = new List<FieldPair>();
        /// <summary>
        /// Keyed by Field1.Name, or by Field2.Name when side one is missing; the default comparer
        /// is case-sensitive, and a second pair with the same key makes Dictionary.Add throw.
        /// </summary>
        private readonly IDictionary<string, FieldPair> m_Hashtable = new Dictionary<string, FieldPair>();
        /// <summary>
        /// A value of -1 means OrdinalCount must be recomputed on its next read.
        /// </summary>
        private int m_CachedResultCount = -1;

        internal FieldPairs() { }

        // Implementation of ISerializable
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentException("Argument must not be null", "info");
            }
            // Written as a count under "ct" followed by entries "v0" to "vN-1", formatted with the
            // invariant culture so the keys do not depend on locale.
            info.AddValue("ct", m_FieldPairs.Count);
            for (int i = 0; i < m_FieldPairs.Count; ++i)
            {
                info.AddValue("v" + i.ToString(CultureInfo.InvariantCulture), m_FieldPairs[i]);
            }
        }

        internal FieldPairs(SerializationInfo info, StreamingContext context)
        {
            int count = info.GetInt32("ct");
            for (int i = 0; i < count; ++i)
            {
                FieldPair fp = (FieldPair)info.GetValue("v" + i.ToString(CultureInfo.InvariantCulture), typeof(FieldPair));
                // Goes through Add so the name index and the list are rebuilt in the same order as
                // they were written.
                Add(fp);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when no pair has that name.
        /// </summary>
        public FieldPair this[string name] => m_Hashtable[name];

        public FieldPair this[int i] => m_FieldPairs[i];

        public void Add(FieldPair value)
        {
            m_CachedResultCount = -1;
            // At least one field of the pair must be non-null to supply the key; the dictionary
            // insert comes first, so a duplicate name throws before the list changes.
            if (value.Field1 != null)
                m_Hashtable.Add( value.Field1.Name, value);
            else
                m_Hashtable.Add( value.Field2.Name, value);
            m_FieldPairs.Add(value);
        }

        internal void Add(DalbeBex.Engine.Model.IndexField field1, DalbeBex.Engine.Model.IndexField field2, int ordinal1, int ordinal2, bool matching, int fieldNumber)
        {
            m_CachedResultCount = -1;
            Add(new FieldPair(field1, field2, ordinal1, ordinal2, matching, fieldNumber));

        }

        /// <summary>
        /// Counts the result columns the pairs occupy: a pair whose two ordinals differ takes two,
        /// and one whose ordinals are equal takes one. For example, pairs with ordinals (0,1) and
        /// (2,2) give 2 + 1 = 3.
        /// </summary>
        public int OrdinalCount
        {
            get
            {
                // Computed once, then reused until Add or Clear resets the cache to -1.
                if (-1 == m_CachedResultCount)
                {
                    //Count the number of columns to be created for the data comparison
                    int fieldCount = 0;
                    foreach (FieldPair fp in m_FieldPairs)
                    {
                        if (fp.OrdinalInResults1 != fp.OrdinalInResults2)
                            fieldCount += 2;
                        else
                            fieldCount++;
                    }
                    m_CachedResultCount = fieldCount;
                }
                return m_CachedResultCount;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public IEnumerator<FieldPair> GetEnumerator()
        {
            return m_FieldPairs.GetEnumerator();
        }
        public int Count => m_FieldPairs.Count;
        public void Clear()
        {
            // All three pieces of state are reset together so the name index, the list and the
            // cached count stay consistent.
            m_CachedResultCount = -1;
            m_Hashtable.Clear();
            m_FieldPairs.Clear();
        }
    }
}
