// Stands in for the DataStreams CSV library (DataStreams.Csv): a delimited-file reader with the
// members the data generator (parts 078, 079) calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace DataStreams.Csv
{
    /// <summary>
    /// How a text qualifier inside a qualified field is written. The data generator's versions name
    /// the two modes differently: Backslash and Escaped mean \" ; the others mean a doubled "".
    /// </summary>
    public enum EscapeMode
    {
        Doubled,
        Backslash,
        Quoted,
        Escaped,
        DoubleQualifier,
        DoubleTextQualifier,
        Quotes
    }

    public class CsvReader : IDisposable
    {
        public class UserSettings
        {
            public char Delimiter { get; set; } = ',';
            public char TextQualifier { get; set; } = '"';
            public bool UseTextQualifier { get; set; } = true;
            public bool TrimWhitespace { get; set; }
            public EscapeMode EscapeMode { get; set; } = EscapeMode.Doubled;
        }

        private readonly TextReader m_Reader;

        public CsvReader(string fileName)
        {
            m_Reader = new StreamReader(fileName, Encoding.UTF8, true);
        }

        public UserSettings Settings { get; } = new UserSettings();

        /// <summary>The fields of the record last read.</summary>
        public string[] Values { get; private set; }

        /// <summary>Reads the next record; false at the end of the file.</summary>
        public bool ReadRecord()
        {
            if (m_Reader.Peek() < 0)
            {
                Values = null;
                return false;
            }
            var fields = new List<string>();
            var field = new StringBuilder();
            bool qualified = false, inQualifier = false;
            bool backslash = Settings.EscapeMode == EscapeMode.Backslash || Settings.EscapeMode == EscapeMode.Escaped;
            int c;
            while ((c = m_Reader.Read()) >= 0)
            {
                char ch = (char) c;
                if (inQualifier)
                {
                    if (backslash && ch == '\\' && m_Reader.Peek() >= 0)
                        field.Append((char) m_Reader.Read());
                    else if (ch != Settings.TextQualifier)
                        field.Append(ch);
                    else if (!backslash && m_Reader.Peek() == Settings.TextQualifier)
                        field.Append((char) m_Reader.Read());
                    else
                        inQualifier = false;
                }
                else if (Settings.UseTextQualifier && ch == Settings.TextQualifier && field.ToString().Trim().Length == 0)
                {
                    field.Clear();
                    qualified = inQualifier = true;
                }
                else if (ch == Settings.Delimiter)
                {
                    fields.Add(Finish(field, qualified));
                    qualified = false;
                }
                else if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && m_Reader.Peek() == '\n')
                        m_Reader.Read();
                    break;
                }
                else
                    field.Append(ch);
            }
            fields.Add(Finish(field, qualified));
            Values = fields.ToArray();
            return true;
        }

        private string Finish(StringBuilder field, bool qualified)
        {
            string value = field.ToString();
            field.Clear();
            return Settings.TrimWhitespace && !qualified ? value.Trim() : value;
        }

        /// <summary>
        /// Reads up to maxRows records into a table of string columns (Column1, Column2, ... or the
        /// first record's names when hasHeaders); rows shorter than the widest leave the rest null.
        /// </summary>
        public DataTable ReadToEnd(bool hasHeaders, ulong maxRows)
        {
            var table = new DataTable();
            string[] headers = hasHeaders && ReadRecord() ? Values : new string[0];
            for (ulong row = 0; row < maxRows && ReadRecord(); row++)
            {
                while (table.Columns.Count < Values.Length)
                {
                    int i = table.Columns.Count;
                    string name = i < headers.Length && headers[i].Length > 0 && !table.Columns.Contains(headers[i]) ? headers[i] : "Column" + (i + 1);
                    table.Columns.Add(name, typeof(string));
                }
                table.Rows.Add(Values);
            }
            return table;
        }

        public void Dispose()
        {
            m_Reader.Dispose();
        }
    }

    public class CsvColumn
    {
        internal CsvColumn(Type type, string name)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; }
        public string Name { get; }

        /// <summary>The value given for an empty field.</summary>
        public object DefaultValue { get; set; }
    }

    public class CsvColumns : List<CsvColumn>
    {
        /// <summary>type names a System type, any case: "string", "Int32", "DateTime"...</summary>
        public CsvColumn Add(string type, string name)
        {
            var column = new CsvColumn(Type.GetType("System." + type, true, true), name);
            Add(column);
            return column;
        }

        public CsvColumn this[string name]
        {
            get { return Find(column => column.Name == name); }
        }
    }

    /// <summary>
    /// An IDataReader over a CSV file: the i-th field of each record is converted to the type of the
    /// i-th of <see cref="Columns"/> (string where none is given); an empty field gives the column's
    /// DefaultValue, or DBNull.
    /// </summary>
    public class CsvDataReader : IDataReader
    {
        private readonly CsvReader m_Reader;
        private object[] m_Values;

        public CsvDataReader(string fileName)
        {
            m_Reader = new CsvReader(fileName);
        }

        public CsvReader.UserSettings Settings => m_Reader.Settings;
        public CsvColumns Columns { get; } = new CsvColumns();

        public bool Read()
        {
            if (!m_Reader.ReadRecord())
            {
                m_Values = null;
                return false;
            }
            string[] fields = m_Reader.Values;
            m_Values = new object[Math.Max(fields.Length, Columns.Count)];
            for (int i = 0; i < m_Values.Length; i++)
            {
                string text = i < fields.Length ? fields[i] : "";
                CsvColumn column = i < Columns.Count ? Columns[i] : null;
                if (column == null)
                    m_Values[i] = text;
                else if (text.Length == 0 && column.DefaultValue != null)
                    m_Values[i] = Convert.ChangeType(column.DefaultValue, column.Type);
                else if (text.Length == 0 && column.Type != typeof(string))
                    m_Values[i] = DBNull.Value;
                else
                    m_Values[i] = Convert.ChangeType(text, column.Type);
            }
            return true;
        }

        public object this[int i] => m_Values[i];
        public object this[string name] => m_Values[GetOrdinal(name)];
        public int FieldCount => m_Values?.Length ?? Columns.Count;
        public int Depth => 0;
        public bool IsClosed { get; private set; }
        public int RecordsAffected => -1;

        public string GetName(int i) => i < Columns.Count ? Columns[i].Name : "Column" + (i + 1);
        public int GetOrdinal(string name) => Columns.FindIndex(column => column.Name == name);
        public Type GetFieldType(int i) => i < Columns.Count ? Columns[i].Type : typeof(string);
        public string GetDataTypeName(int i) => GetFieldType(i).Name;
        public object GetValue(int i) => m_Values[i];
        public int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, m_Values.Length);
            Array.Copy(m_Values, values, n);
            return n;
        }
        public bool IsDBNull(int i) => m_Values[i] == DBNull.Value;
        public bool GetBoolean(int i) => (bool) m_Values[i];
        public byte GetByte(int i) => (byte) m_Values[i];
        public char GetChar(int i) => (char) m_Values[i];
        public DateTime GetDateTime(int i) => (DateTime) m_Values[i];
        public decimal GetDecimal(int i) => (decimal) m_Values[i];
        public double GetDouble(int i) => (double) m_Values[i];
        public float GetFloat(int i) => (float) m_Values[i];
        public Guid GetGuid(int i) => (Guid) m_Values[i];
        public short GetInt16(int i) => (short) m_Values[i];
        public int GetInt32(int i) => (int) m_Values[i];
        public long GetInt64(int i) => (long) m_Values[i];
        public string GetString(int i) => (string) m_Values[i];
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => throw new NotSupportedException();
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => throw new NotSupportedException();
        public IDataReader GetData(int i) => throw new NotSupportedException();
        public DataTable GetSchemaTable() => throw new NotSupportedException();
        public bool NextResult() => false;

        public void Close()
        {
            IsClosed = true;
            m_Reader.Dispose();
        }

        public void Dispose() => Close();
    }
}
