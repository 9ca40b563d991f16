using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    /// <summary>
    /// Synchronizes one table's data file of a scripts folder (SqlProvider builds one for each table
    /// it migrates into a folder): the file's INSERT of each row deleted is dropped, that of each
    /// row updated gets the new values of its compared columns, and the added rows' INSERTs follow
    /// the file's last row. Every other line of the file stays as it is. A new file is named in the
    /// folder's database information, which is written again.
    /// </summary>
    public sealed class DataCompareScriptSyncAction : ScriptSynchronizationAction
    {
        private readonly List<IDictionary<string, object>> m_Deleted = new List<IDictionary<string, object>>();
        private readonly List<KeyValuePair<IDictionary<string, object>, IDictionary<string, string>>> m_Updated =
            new List<KeyValuePair<IDictionary<string, object>, IDictionary<string, string>>>();
        private readonly List<string> m_Added = new List<string>();

        /// <summary>
        /// The empty string is passed for the base's third argument: the file name is the full path.
        /// </summary>
        internal DataCompareScriptSyncAction(ScriptDatabaseInformation dbInfo, ZalriLio.DalbeBex.Engine.Options options, string filename) : base(dbInfo, options, "", filename) {}

        public override ObjectType DatabaseObjectType
        {
            get { return ObjectType.Unknown; }
        }

        internal bool HasChanges => m_Deleted.Count + m_Updated.Count + m_Added.Count > 0;

        /// <summary>The row whose key columns (name, value) are these goes.</summary>
        internal void DeleteRow(IDictionary<string, object> key) => m_Deleted.Add(key);

        /// <summary>The row whose key columns are these takes these columns' SQL values.</summary>
        internal void UpdateRow(IDictionary<string, object> key, IDictionary<string, string> values) =>
            m_Updated.Add(new KeyValuePair<IDictionary<string, object>, IDictionary<string, string>>(key, values));

        /// <summary>The INSERT of a new row.</summary>
        internal void AddRow(string insertSql) => m_Added.Add(insertSql);

        public override void Check()
        {
            CheckFileAndDirectoryPermissions();
        }

        public override void Execute()
        {
            var encoding = ScriptDatabaseInfo.TextEncoder;
            bool isNew = !File.Exists(FileName);
            var lines = isNew ? new List<string>() : File.ReadAllLines(FileName, encoding).ToList();
            var output = new List<string>();
            int afterLastRow = -1;
            for (int i = 0; i < lines.Count; )
            {
                int end;
                InsertParser statement;
                if (!lines[i].TrimStart().StartsWith("INSERT", StringComparison.OrdinalIgnoreCase) || (statement = Parse(lines, i, out end)) == null)
                {
                    output.Add(lines[i++]);
                    continue;
                }
                var columns = statement.Columns.Select(Unbracket).ToList();
                if (!m_Deleted.Any(key => Matches(key, columns, statement.Values)))
                {
                    var update = m_Updated.FirstOrDefault(u => Matches(u.Key, columns, statement.Values));
                    if (update.Value != null)
                        output.Add(Rewrite(statement, columns, update.Value));
                    else
                        output.AddRange(lines.GetRange(i, end - i));
                }
                afterLastRow = output.Count;
                i = end;
            }
            // The new rows follow the last row; a file with none takes them at its end.
            output.InsertRange(afterLastRow < 0 ? output.Count : afterLastRow, m_Added);

            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            File.WriteAllText(FileName, string.Join("\r\n", output) + (output.Count > 0 ? "\r\n" : ""), encoding);
            if (isNew)
            {
                ScriptDatabaseInfo.AddDataFileWritten(Path.GetFileName(FileName));
                ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.FolderUtils.WriteDatabaseInformationFile(ScriptDatabaseInfo,
                    Path.GetDirectoryName(Path.GetDirectoryName(FileName)));
            }
        }

        /// <summary>The INSERT starting at line start, over as many lines as its values take; null when none parses.</summary>
        private static InsertParser Parse(List<string> lines, int start, out int end)
        {
            var text = new StringBuilder();
            for (end = start; end < lines.Count; )
            {
                text.Append(lines[end++]).Append("\r\n");
                try
                {
                    var parser = new InsertParser(new InsertLexer(new StringReader(text.ToString()), Encoding.Unicode));
                    if (parser.ParseDataCompareStatement() && parser.Values.Count == parser.Columns.Count)
                        return parser;
                }
                catch (Exception)
                {
                    // Not a whole statement yet: the next line may end its string.
                }
            }
            end = start + 1;
            return null;
        }

        private static string Unbracket(string name) => name.Trim().TrimStart('[').TrimEnd(']');

        private static bool Matches(IDictionary<string, object> key, List<string> columns, List<ColumnValue> values)
        {
            foreach (var pair in key)
            {
                int i = columns.FindIndex(c => string.Equals(c, Unbracket(pair.Key), StringComparison.OrdinalIgnoreCase));
                if (i < 0)
                    return false;
                var value = values[i];
                if (value.IsNull || pair.Value == null || pair.Value is DBNull)
                {
                    if (!(value.IsNull && (pair.Value == null || pair.Value is DBNull)))
                        return false;
                    continue;
                }
                string text = (value.IsNegative ? "-" : "") + value.Value;
                string expected = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                if (!string.Equals(text, expected, StringComparison.Ordinal) &&
                    !(IsNumber(text) && decimal.TryParse(expected, NumberStyles.Float, CultureInfo.InvariantCulture, out var a) &&
                      decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var b) && a == b))
                    return false;
            }
            return true;
        }

        private static bool IsNumber(string text) => decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _);

        /// <summary>The row's INSERT with the updated columns' new values; the other columns keep theirs.</summary>
        private static string Rewrite(InsertParser statement, List<string> columns, IDictionary<string, string> newValues)
        {
            var values = new List<string>();
            for (int i = 0; i < columns.Count; i++)
            {
                var update = newValues.FirstOrDefault(v => string.Equals(Unbracket(v.Key), columns[i], StringComparison.OrdinalIgnoreCase));
                values.Add(update.Key != null ? update.Value : Literal(statement.Values[i]));
            }
            string table = string.IsNullOrEmpty(statement.Schema) ? "[" + statement.Table + "]" : "[" + statement.Schema + "].[" + statement.Table + "]";
            return "INSERT INTO " + table + " (" + string.Join(", ", columns.Select(c => "[" + c + "]")) + ") VALUES (" + string.Join(", ", values) + ")";
        }

        /// <summary>A value read from the file, written back as the literal it was.</summary>
        private static string Literal(ColumnValue value)
        {
            if (value.IsNull)
                return "NULL";
            if (value.Type == LexicalTokenType.NSTRING)
                return "N'" + value.Value.Replace("'", "''") + "'";
            if (value.Type == LexicalTokenType.STRING)
                return "'" + value.Value.Replace("'", "''") + "'";
            return (value.IsNegative ? "-" : "") + value.Value;
        }
    }
}
