/*
 * Formats one column entry of a full-text index: the qualified column name, an optional TYPE
 * COLUMN clause and a LANGUAGE clause. The create-index and add-column generators both build their
 * column text with it. The constructor takes the three values, and GetFullTextFieldSql joins them.
 */
using System.Text;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.FullText
{
    internal sealed class FullTextIndexColumnSqlGenerator
    {
        private readonly string m_QualifiedName;
        private readonly string m_FullTextTypeColumn;
        private readonly int m_FullTextLanguage;

        public FullTextIndexColumnSqlGenerator(string qualifiedName, string fullTextTypeColumn, int fullTextLanguage)
        {
            m_QualifiedName = qualifiedName;
            m_FullTextTypeColumn = fullTextTypeColumn;
            m_FullTextLanguage = fullTextLanguage;
        }

        public string GetFullTextFieldSql()
        {
            var indexFieldSql = new StringBuilder();
            indexFieldSql.Append(m_QualifiedName);

            // TYPE COLUMN is added only when a type column is given, and that name is bracketed.
            if (m_FullTextTypeColumn != null)
            {
                indexFieldSql.Append(" TYPE COLUMN ");
                indexFieldSql.Append(Utils.EncloseInSquareBrackets(m_FullTextTypeColumn));
            }

            // The language is written as an integer on every call. Example: [Doc] with type column
            // Ext and language 1033 gives "[Doc] TYPE COLUMN <bracketed Ext> LANGUAGE 1033".
            indexFieldSql.Append(" LANGUAGE ");
            indexFieldSql.Append(m_FullTextLanguage);

            return indexFieldSql.ToString();
        }
    }
}
