// Stands in for Microsoft.Deployment.WindowsInstaller.Database, View, Record and TableInfo.
// A database here holds its tables in memory: views select a table's rows, Insert adds one,
// and "DELETE FROM `table`" empties it. Opening an .msi file needs Windows Installer, which
// this machine does not have.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Deployment.WindowsInstaller
{
    public class InstallerException : Exception
    {
        public InstallerException(string message) : base(message) { }
    }

    public class Database : IDisposable
    {
        static readonly Regex s_Select = new Regex(@"^\s*SELECT\s+.+?\s+FROM\s+`?(?<table>\w+)`?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex s_Delete = new Regex(@"^\s*DELETE\s+FROM\s+`?(?<table>\w+)`?\s*$", RegexOptions.IgnoreCase);

        internal readonly Dictionary<string, List<Record>> Rows = new Dictionary<string, List<Record>>();

        public Database(string filePath)
        {
            throw new PlatformNotSupportedException("Opening '" + filePath + "' needs Windows Installer, which is not present.");
        }

        public TableCollection Tables => new TableCollection(this);

        public View OpenView(string sql, params object[] parameters)
        {
            var match = s_Select.Match(sql);
            if (!match.Success || !Rows.ContainsKey(match.Groups["table"].Value))
                throw new InstallerException("Bad SQL query: " + sql);
            return new View(Rows[match.Groups["table"].Value]);
        }

        public void Execute(string sql, params object[] parameters)
        {
            var match = s_Delete.Match(sql);
            if (!match.Success || !Rows.ContainsKey(match.Groups["table"].Value))
                throw new InstallerException("Bad SQL query: " + sql);
            Rows[match.Groups["table"].Value].Clear();
        }

        public void Dispose()
        {
        }
    }

    public class TableCollection
    {
        readonly Database m_Database;

        internal TableCollection(Database database)
        {
            m_Database = database;
        }

        public TableInfo this[string table] => m_Database.Rows.ContainsKey(table) ? new TableInfo(table) : null;
    }

    public class TableInfo
    {
        internal TableInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string SqlSelectString => "SELECT * FROM `" + Name + "`";
    }

    public class View : IEnumerable<Record>, IDisposable
    {
        readonly List<Record> m_Rows;
        List<Record> m_Result;

        internal View(List<Record> rows)
        {
            m_Rows = rows;
        }

        public void Execute()
        {
            m_Result = m_Rows.ToList();
        }

        public void Insert(Record record)
        {
            m_Rows.Add(record);
        }

        public IEnumerator<Record> GetEnumerator()
        {
            if (m_Result == null)
                throw new InstallerException("The view has not been executed.");
            return m_Result.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A row; fields are numbered from 1, as in Windows Installer.
    /// </summary>
    public class Record : IDisposable
    {
        readonly object[] m_Fields;

        public Record(params object[] fields)
        {
            m_Fields = fields;
        }

        object Field(int field)
        {
            if (field < 1 || field > m_Fields.Length)
                throw new ArgumentOutOfRangeException(nameof(field));
            return m_Fields[field - 1];
        }

        public string GetString(int field) => Field(field) == null ? string.Empty : Convert.ToString(Field(field));

        public int GetInteger(int field) => Field(field) == null ? int.MinValue : Convert.ToInt32(Field(field));

        public Stream GetStream(int field) => new MemoryStream(Field(field) as byte[] ?? new byte[0], false);

        public int GetDataSize(int field)
        {
            var value = Field(field);
            if (value is byte[] bytes)
                return bytes.Length;
            return value is string text ? text.Length : value == null ? 0 : sizeof(int);
        }

        public void Dispose()
        {
        }
    }
}
