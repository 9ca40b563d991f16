/*
 * Extracts attribute names from an object type's source text. Everything after the first "(" is
 * kept, every bracketed span is deleted, and the rest is split on commas. Each piece is cleaned of
 * tabs and line breaks, of text from the first key character on, and of SQL keyword tokens, then
 * uppercased. The keyword and key character sets come from SqlKeywords.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    public class TypeColumnReader
    {
        private string m_Body;
        
        public TypeColumnReader(string body)
        {
            m_Body = body;
        }

        /// <summary>
        /// GetColumns overwrites m_Body with the trimmed text, so a second call on the same
        /// instance starts from that text. Text without "(" gives an empty list.
        /// </summary>
        public List<string> GetColumns()
        {
            Match match = FindOpenBracketCharacterIdx(m_Body);

            if (!match.Success)
            {
                return new List<string>();
            }

            m_Body = GetColumnsBody(match.Index, m_Body);
            RemovePrecisionBrackets(ref m_Body);
            var formattedColumns = m_Body.Split(',').ToList();

            for (int i = 0; i < formattedColumns.Count; i++)
            {
                string s = formattedColumns[i];
                CleanColumns(ref s, GetKeywords(), GetKeyCharacters());
                formattedColumns[i] = s;
            }
            return formattedColumns.ConvertAll(x => x.ToUpper());
        }

        /// <summary>
        /// The lazy pattern removes from an opening bracket to the nearest closing one and repeats
        /// until none is left. For "A NUMBER(10,2), B DATE" this leaves "A NUMBER, B DATE", so the
        /// comma inside the precision no longer splits a column.
        /// </summary>
        private static void RemovePrecisionBrackets(ref string text)
        {
            const string patRange = @"\(.*?\)";

            Match m;
            do
            {
                m = Regex.Match(text, patRange);
                if (m.Success)
                {
                    text = text.Remove(m.Index, m.Length);
                }
            } while (m.Success);
        }

        /// <summary>
        /// Remove(i) cuts the string at i, so scanning from the end leaves only the text before the
        /// first key character. The remainder is split on spaces, tokens that are keywords once
        /// uppercased are dropped, and the rest are joined with no separator.
        /// </summary>
        private static void CleanColumns(ref string text, IList<string> keywords, IList<char> keyCharacters)
        {
            text = Regex.Replace(text, @"\t|\n|\r", "");

            for (int i = text.Length - 1; i >= 0; i--)
            {
                if(keyCharacters.Contains(text[i]))
                {
                    text = text.Remove(i);
                }
            }

            var textList = text.Split(' ').ToList();

            for (int i = textList.Count - 1; i >= 0; i--)
            {
                if (keywords.Contains(textList[i].ToUpper()))
                {
                    textList.RemoveAt(i);
                }
            }

            text = string.Join("", textList.ToArray());
        }

        private static List<string> GetKeywords()
        {
            return SqlKeywords.Keywords.Keys.ToList();
        }

        private static List<char> GetKeyCharacters()
        {
            return SqlKeywords.KeyChars.Keys.ToList();
        }

        private static Match FindOpenBracketCharacterIdx(string text)
        {
            return Regex.Match(text.ToUpper(), @"\(");
        }

        private static string GetColumnsBody(int startIdx, string text)
        {
            // The result skips the bracket itself, and text of length 0 or 1 is returned as is.
            return text.Length <= 1 ? text : text.Substring(startIdx + 1, text.Length - (startIdx + 1));
        }
    }
}
