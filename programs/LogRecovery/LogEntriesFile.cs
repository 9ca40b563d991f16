// Stands in for the transaction log reader (064's SqlLog and record types are not built, and no
// SQL Server runs here): reads log entries from a tab-separated text file and gives them to the
// engine as one log source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.LogEntries;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

namespace LogRecovery
{
    /// <summary>
    /// One entry a line: time (yyyy-MM-dd HH:mm:ss), user, table, operation (Insert, Update,
    /// Delete), then the changed fields as name=old>new separated by ';' (an empty side is NULL; a
    /// side written 0x followed by hex digits is a binary value).
    /// Lines starting with '#' and blank lines are skipped. Each line is its own transaction.
    /// </summary>
    internal static class LogEntriesFile
    {
        internal static LogEngine Load(string path)
        {
            LogEngine engine = new LogEngine(new ConnectionProperties("(local)", Path.GetFileNameWithoutExtension(path)));
            List<LogEntryExtract> entries = new List<LogEntryExtract>();
            List<LogEntrySummary> summaries = new List<LogEntrySummary>();
            Hashtable tables = new Hashtable();
            Hashtable users = new Hashtable();
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;
                string[] parts = line.Split('\t');
                DateTime time;
                LogEntryExtract.SimpleOperation operation;
                if (parts.Length < 4 || !DateTime.TryParseExact(parts[0], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                    throw new FormatException(string.Format("Line {0}: expected time, user, table and operation separated by tabs.", i + 1));
                if (!TryOperation(parts[3], out operation))
                    throw new FormatException(string.Format("Line {0}: unknown operation '{1}' (Insert, Update or Delete).", i + 1, parts[3]));
                short user = (short)Id(users, parts[1], 5);
                int table = Id(tables, parts[2], 101);
                engine.UserNameDictionary[user] = parts[1];
                engine.TableNameDictionary[table] = parts[2];
                uint block = (uint)(entries.Count + 1) * 10;
                LogTransaction.TransactionDetails details = new LogTransaction.TransactionDetails(new TransactionID(0, block), time, user);
                LogEntryExtract lex = new LogEntryExtract(new LogSequenceNumber(1, block, 1), (LogEntry.LogOperation)0, details, table, 1, 0, 0);
                lex.OperationValue = operation;
                lex.SetRowId(new RowId(80u + (uint)table, (ushort)1, (short)entries.Count));
                entries.Add(lex);
                summaries.Add(new LogEntrySummary(Fields(parts.Length > 4 ? parts[4] : "")));
            }
            engine.AddLogEntries(entries.ToArray(), summaries.ToArray());
            engine.InitPostProcessLogEntryExtracts();
            return engine;
        }

        private static int Id(Hashtable ids, string name, int first)
        {
            if (!ids.ContainsKey(name))
                ids[name] = first + ids.Count;
            return (int)ids[name];
        }

        private static bool TryOperation(string text, out LogEntryExtract.SimpleOperation operation)
        {
            switch (text.Trim().ToLowerInvariant())
            {
                case "insert": operation = LogEntryExtract.SimpleOperation.InsertRow; return true;
                case "update": operation = LogEntryExtract.SimpleOperation.UpdateRow; return true;
                case "delete": operation = LogEntryExtract.SimpleOperation.DeleteRow; return true;
            }
            operation = LogEntryExtract.SimpleOperation.InsertRow;
            return false;
        }

        private static LogEntrySummary.Field[] Fields(string text)
        {
            List<LogEntrySummary.Field> fields = new List<LogEntrySummary.Field>();
            foreach (string item in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = item.IndexOf('=');
                string values = equals < 0 ? "" : item.Substring(equals + 1);
                int arrow = values.IndexOf('>');
                string oldValue = arrow < 0 ? values : values.Substring(0, arrow);
                string newValue = arrow < 0 ? "" : values.Substring(arrow + 1);
                bool binary = IsHex(oldValue) || IsHex(newValue);
                LogEntrySummary.Field field = new LogEntrySummary.Field(equals < 0 ? item : item.Substring(0, equals),
                    Value(oldValue, binary), Value(newValue, binary), false);
                field.BaseDataTypeValue = binary ? SqlDataTypeExtract.BaseSqlDataTypes.VarBinary : SqlDataTypeExtract.BaseSqlDataTypes.VarChar;
                fields.Add(field);
            }
            return fields.ToArray();
        }

        private static bool IsHex(string text)
        {
            if (!text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) || text.Length % 2 != 0)
                return false;
            for (int i = 2; i < text.Length; i++)
                if (!Uri.IsHexDigit(text[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// An empty side is NULL; in a binary field each side must be hex.
        /// </summary>
        private static object Value(string text, bool binary)
        {
            if (text.Length == 0)
                return null;
            if (!binary)
                return text;
            if (!IsHex(text))
                throw new FormatException(string.Format("'{0}' is not a binary value (0x and pairs of hex digits).", text));
            byte[] bytes = new byte[(text.Length - 2) / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(text.Substring(2 + 2 * i, 2), NumberStyles.HexNumber);
            return bytes;
        }
    }
}
