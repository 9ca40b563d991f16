/*
 * Produces the SQL that adds one column to an existing full-text index. GetSql first builds "ALTER
 * FULLTEXT INDEX ON <parent> ADD (<column clause>)", taking the column clause from
 * FullTextIndexColumnSqlGenerator. It then passes that text, the field, a null catalog and the
 * options to ExistenceChecker.AddFullTextIndexCreateIfNeeded, whose return value is the final SQL.
 */
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.FullText
{
    internal class AlterFullTextIndexAddColumnSqlGenerator
    {
        private readonly AlterFullTextIndexAddColumnStatement m_Statement;
        private readonly Options m_Options;

        public AlterFullTextIndexAddColumnSqlGenerator(AlterFullTextIndexAddColumnStatement statement, Options options)
        {
            m_Statement = statement;
            m_Options = options;
        }

        public string GetSql()
        {
            // The ALTER text is built first because the checker takes it as an argument.
            var addColumnString = GetSqlToAddColumnToFullTextIndex();

            return ExistenceChecker
                .AddFullTextIndexCreateIfNeeded(m_Statement.Field, null, addColumnString, m_Options);
        }

        private string GetSqlToAddColumnToFullTextIndex()
        {
            var alterFtIndex = new StringBuilder();
            alterFtIndex.Append("ALTER FULLTEXT INDEX ON ");
            // ParentName is appended unchanged, without bracketing here, so it must already be in
            // the form the statement needs.
            alterFtIndex.Append(m_Statement.ParentName);
            alterFtIndex.Append(" ADD (");

            // The column's name, type column and language all come from the statement's field.
            // Example: a field whose QualifiedName is [Body], with no type column and language
            // 1033, gives "ALTER FULLTEXT INDEX ON <parent> ADD ([Body] LANGUAGE 1033)".
            var columnGenerator
                = new FullTextIndexColumnSqlGenerator(
                    m_Statement.Field.QualifiedName,
                    m_Statement.Field.FullTextTypeColumn,
                    m_Statement.Field.FullTextLanguage
                );
            alterFtIndex.Append(columnGenerator.GetFullTextFieldSql());

            alterFtIndex.Append(")");

            return alterFtIndex.ToString();
        }
    }
}
