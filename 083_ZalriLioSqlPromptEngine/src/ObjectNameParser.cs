using System;
using System.Collections.Generic;
using System.Globalization;
using ZalriLio.SqlPrompt.Engine.Script;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Splits a putative database object name ([database.]owner.]name) into its elements. Elements
    /// may be bare or delimited with [ ] or " "; errors are reported with DatabaseObjectNameResources
    /// (InvalidCharacterException for a misplaced dot or character, ArgumentException for an empty name).
    /// </summary>
    internal class ObjectNameParser
    {
        private readonly string m_TableName;
        private readonly string m_OwnerName;

        /// <param name="allowDatabase">a three-part name database.owner.name is accepted</param>
        /// <param name="allowOwner">a two-part name owner.name is accepted</param>
        /// <param name="allowEmptyOwner">database..name (owner left out) is accepted</param>
        /// <param name="stripQuotes">the elements are returned without their delimiters</param>
        internal ObjectNameParser(string name, bool allowDatabase, bool allowOwner, bool allowEmptyOwner, bool stripQuotes)
        {
            if (name == null || name.Trim().Length == 0) throw new ArgumentException(DatabaseObjectNameResources.Err_EmptyName, "name");

            List<string> parts = new List<string>();
            string text = name.Trim();
            int i = 0;
            while (true)
            {
                int start = i;
                if (text[i] == '.')
                {
                    if (i == 0) throw new InvalidCharacterException(string.Format(CultureInfo.CurrentCulture, DatabaseObjectNameResources.Err_UnexpectedLeadingDot, '.'), name);
                    if (!allowEmptyOwner || parts.Count != 1) throw new InvalidCharacterException(string.Format(CultureInfo.CurrentCulture, DatabaseObjectNameResources.Err_InvalidName, name), name);
                    parts.Add(null);
                    i++;
                    if (i == text.Length) throw new InvalidCharacterException(string.Format(CultureInfo.CurrentCulture, DatabaseObjectNameResources.Err_UnexpectedTerminationWithDot, name), name);
                    continue;
                }
                if (text[i] == '[' || text[i] == '"')
                {
                    char close = text[i] == '[' ? ']' : '"';
                    i++;
                    while (true)
                    {
                        if (i >= text.Length) throw new InvalidCharacterException(string.Format(CultureInfo.CurrentCulture, DatabaseObjectNameResources.Err_InvalidCharacterInName, name, text[start]), name);
                        if (text[i] == close)
                        {
                            if (i + 1 < text.Length && text[i + 1] == close) { i += 2; continue; }
                            i++;
                            break;
                        }
                        i++;
                    }
                }
                else
                {
                    while (i < text.Length && text[i] != '.' && !char.IsWhiteSpace(text[i]))
                    {
                        char c = text[i];
                        if (!char.IsLetterOrDigit(c) && c != '_' && c != '@' && c != '#' && c != '$')
                            throw new InvalidCharacterException(string.Format(CultureInfo.CurrentCulture, DatabaseObjectNameResources.Err_InvalidCharacterInName, name, c), name);
                        i++;
                    }
                }
                string element = text.Substring(start, i - start);
                parts.Add(stripQuotes ? StripQuotes(element) : element);

                while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
                if (i == text.Length) break;
                if (text[i] != '.') throw new InvalidCharacterException(DatabaseObjectNameResources.Err_InvalidNameTermination, name);
                i++;
                while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
                if (i == text.Length)
                {
                    if (element[0] == '[' || element[0] == '"') throw new InvalidCharacterException(DatabaseObjectNameResources.Err_ElementTerminates, name);
                    throw new InvalidCharacterException(string.Format(CultureInfo.CurrentCulture, DatabaseObjectNameResources.Err_UnexpectedTerminationWithDot, name), name);
                }
            }

            int allowed = 1 + (allowOwner || allowDatabase ? 1 : 0) + (allowDatabase ? 1 : 0);
            if (parts.Count > allowed) throw new InvalidCharacterException(string.Format(CultureInfo.CurrentCulture, DatabaseObjectNameResources.Err_InvalidCharacterInDot, '.', name), name);

            m_TableName = parts[parts.Count - 1];
            if (parts.Count > 1) m_OwnerName = parts[parts.Count - 2];
        }

        /// <summary>The last element: the object's own name.</summary>
        internal string TableName { get { return m_TableName; } }

        /// <summary>The element before the name, or null when there is none or it was left out.</summary>
        internal string OwnerName { get { return m_OwnerName; } }

        /// <summary>[name] or "name" without its delimiters; null stays null.</summary>
        internal static string StripQuotes(string name)
        {
            return ZalriLio.DalbeBex.ASTParser.Syntax.Name.RemoveQuotesFromIdentifier(name);
        }
    }
}
