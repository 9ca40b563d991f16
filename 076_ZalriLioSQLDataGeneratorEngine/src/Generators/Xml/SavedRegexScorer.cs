/*
 * Rates a field by optional, case-insensitive patterns for the table name and the field name, and
 * by optional bounds on the field size.
 */
using System.Text.RegularExpressions;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Xml
{
    internal class SavedRegexScorer
    {
        private readonly Regex m_TableMatcher;

        /// <summary>
        /// A null table or field pattern matches any name. A negative min or max turns that bound
        /// off.
        /// </summary>
        public SavedRegexScorer(string table, string field, int score, int maxLength, int minLength)
        {
            if (table != null)
            {
                m_TableMatcher = new Regex(table, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
            if (field != null)
            {
                FieldMatcher = new Regex(field, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
            ScoreValue = score;
            MaxLength = maxLength;
            MinLength = minLength;
        }

        internal int MaxLength { get; private set; }

        internal int MinLength { get; private set; }

        internal int ScoreValue { get; private set; }

        internal Regex FieldMatcher { get; private set; }

        public override string ToString()
        {
            return string.Format("#{0} Table '{1}' Field '{2}' Min={3} Max={4} ",
                ScoreValue, m_TableMatcher, FieldMatcher, MinLength, MaxLength);
        }

        /// <summary>
        /// Regex.IsMatch finds a match anywhere in the name unless the pattern is anchored. With
        /// MinLength 5 and MaxLength 50, a FieldSize of 60 gives -1, while a size of 20 with
        /// matching names gives ScoreValue.
        /// </summary>
        public int Score(GeneratorParameters parameter)
        {
            // The Table is cast to ScriptableDatabaseObject to read its Name. A table of any other
            // type makes the cast throw InvalidCastException.
            if (m_TableMatcher == null || m_TableMatcher.IsMatch(((ScriptableDatabaseObject)parameter.Table).Name))
            {
                if (FieldMatcher == null || FieldMatcher.IsMatch(parameter.Field.Name))
                {
                    if ((MinLength >= 0 && parameter.FieldSize() < MinLength) ||
                        (MaxLength >= 0 && parameter.FieldSize() > MaxLength))
                    {
                        return -1;
                    }
                    return ScoreValue;
                }
            }
            return -1;
        }
    }
}
