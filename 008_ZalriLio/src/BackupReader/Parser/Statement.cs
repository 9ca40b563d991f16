using System;
using System.Collections.Generic;

namespace ZalriLio.BackupReader.Parser
{
    /// <summary>
    /// Text that does not parse; the message is formatted with the arguments.
    /// </summary>
    internal sealed class ParseException : BackupReaderException
    {
        public ParseException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }
    }

    /// <summary>
    /// Skips blanks (space, tab, CR, LF).
    /// </summary>
    internal static class WhiteSpace
    {
        public static void Consume(string value, ref int pos)
        {
            while (pos < value.Length && char.IsWhiteSpace(value[pos]))
                pos++;
        }
    }

    /// <summary>
    /// Takes a given word or symbol at pos, ignoring case; pos moves past it only on a match.
    /// </summary>
    internal static class Word
    {
        public static bool Consume(string value, ref int pos, string word)
        {
            if (pos + word.Length > value.Length
                || string.Compare(value, pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            // A keyword must not run on into a longer name ("FROMx").
            if (char.IsLetter(word[word.Length - 1]) && pos + word.Length < value.Length
                && (char.IsLetterOrDigit(value[pos + word.Length]) || value[pos + word.Length] == '_'))
                return false;
            pos += word.Length;
            return true;
        }
    }

    /// <summary>
    /// The one statement the reader runs over a table:
    /// SELECT col, ... | * FROM [schema.]table [ORDER BY col [ASC|DESC], ...].
    /// Names may be bracketed or double-quoted.
    /// </summary>
    internal sealed class Statement
    {
        public Statement(string sql)
        {
            Columns = new List<string>();
            OrderBys = new List<IndexKeyColumn>();
            Schema = "";
            int pos = 0;
            WhiteSpace.Consume(sql, ref pos);
            if (!Word.Consume(sql, ref pos, "SELECT"))
                throw new BackupReaderException("Only SELECT statements are supported");
            do
            {
                WhiteSpace.Consume(sql, ref pos);
                Columns.Add(Word.Consume(sql, ref pos, "*") ? "*" : Name(sql, ref pos));
                WhiteSpace.Consume(sql, ref pos);
            } while (Word.Consume(sql, ref pos, ","));
            if (!Word.Consume(sql, ref pos, "FROM"))
                throw new BackupReaderException("FROM expected in: " + sql);
            WhiteSpace.Consume(sql, ref pos);
            Table = Name(sql, ref pos);
            if (Word.Consume(sql, ref pos, "."))
            {
                Schema = Table;
                Table = Name(sql, ref pos);
            }
            WhiteSpace.Consume(sql, ref pos);
            if (Word.Consume(sql, ref pos, "ORDER"))
            {
                WhiteSpace.Consume(sql, ref pos);
                if (!Word.Consume(sql, ref pos, "BY"))
                    throw new BackupReaderException("BY expected after ORDER in: " + sql);
                do
                {
                    WhiteSpace.Consume(sql, ref pos);
                    string name = Name(sql, ref pos);
                    WhiteSpace.Consume(sql, ref pos);
                    bool descending = Word.Consume(sql, ref pos, "DESC");
                    if (!descending)
                        Word.Consume(sql, ref pos, "ASC");
                    OrderBys.Add(new IndexKeyColumn(name, descending));
                    WhiteSpace.Consume(sql, ref pos);
                } while (Word.Consume(sql, ref pos, ","));
            }
            Word.Consume(sql, ref pos, ";");
            WhiteSpace.Consume(sql, ref pos);
            if (pos < sql.Length)
                throw new BackupReaderException("Unexpected text at position " + pos + " in: " + sql);
        }

        public string Schema { get; }
        public string Table { get; private set; }
        public List<string> Columns { get; }
        public List<IndexKeyColumn> OrderBys { get; }

        private static string Name(string sql, ref int pos)
        {
            if (pos < sql.Length && (sql[pos] == '[' || sql[pos] == '"'))
            {
                char close = sql[pos] == '[' ? ']' : '"';
                int end = sql.IndexOf(close, pos + 1);
                if (end < 0)
                    throw new BackupReaderException("Unclosed name in: " + sql);
                string quoted = sql.Substring(pos + 1, end - pos - 1);
                pos = end + 1;
                return quoted;
            }
            int start = pos;
            while (pos < sql.Length && (char.IsLetterOrDigit(sql[pos]) || sql[pos] == '_' || sql[pos] == '$' || sql[pos] == '#' || sql[pos] == '@'))
                pos++;
            if (pos == start)
                throw new BackupReaderException("Name expected at position " + pos + " in: " + sql);
            return sql.Substring(start, pos - start);
        }
    }
}
