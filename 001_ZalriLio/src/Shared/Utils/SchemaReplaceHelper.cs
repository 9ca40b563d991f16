using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// Replaces schema name in provided object's definition string so it's suitable for the new destination schema.
    /// </summary>
    public class SchemaReplaceHelper
    {
        private readonly Regex m_RegexPattern;
        private readonly string m_ResultSchemaName;
        private readonly string m_SourceSchemaName;

        /// <summary>
        /// Create a new instance of <see cref="SchemaReplaceHelper"/> 
        /// </summary>
        /// <param name="schemaMappings">Schema mappings</param>
        /// <param name="folderName">The target folder name where scripts will be put. Should be unique.</param>
        public static SchemaReplaceHelper Instace(IDictionary<string, string> schemaMappings, string folderName)
        {
            return new SchemaReplaceHelper(schemaMappings, folderName);
        }

        private SchemaReplaceHelper(IDictionary<string, string> schemaMappings, string resultName)
        {
            m_ResultSchemaName = resultName;

            // The source schema is the first key whose value equals resultName. If no key matches,
            // it falls back to resultName.
            m_SourceSchemaName = schemaMappings == null
                ? resultName
                : schemaMappings.FirstOrDefault(x => x.Value == resultName).Key ?? resultName;

            m_RegexPattern = PreparePattern(m_SourceSchemaName);
        }

        /// <summary>
        /// Replaces source (non output) schema name in the provided definition string with the new (output) schema name.
        /// </summary>
        /// <param name="fileContents">Object's schema definition string.</param>
        public string ReplaceFolderToSchemaIfDifferent(string fileContents)
        {
            if (fileContents == null)
            {
                return string.Empty;
            }

            // With matching names the text is returned exactly as given.
            if (m_ResultSchemaName == m_SourceSchemaName)
            {
                return fileContents;
            }

            if (m_RegexPattern.IsMatch(fileContents))
            {
                // Matching ignores case, but the replacement is always lower case. The \b word
                // boundaries keep "HR" from matching inside "HR_DATA".
                fileContents = m_RegexPattern.Replace(fileContents, m_ResultSchemaName.ToLower());
            }

            return fileContents;
        }

        private static Regex PreparePattern(string schemaName)
        {
            // Escaping makes the schema name match literally, even if it contains regex
            // metacharacters.
            return new Regex(string.Format(@"\b{0}\b", Regex.Escape(schemaName ?? string.Empty)),
                RegexOptions.Compiled | RegexOptions.IgnoreCase);
        }
    }
}
