/*
 * Builds the SQL that creates a table's full-text index. The statement either uses CREATE FULLTEXT
 * INDEX or calls sp_fulltext_table, chosen by UseTsqlSyntax. Either text is then passed with the
 * parent table and its catalog to ExistenceChecker.AddFullTextIndexCreateIfNeeded. The T-SQL form
 * is built in pieces: target table, optional inline column list, KEY INDEX, catalog with optional
 * filegroup, then a WITH clause. The WITH clause is assembled in a separate builder from change
 * tracking, stoplist and search property list settings.
 */
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.FullText
{
    internal class CreateFullTextIndexSqlGenerator
    {
        private readonly CreateFullTextIndexStatement m_Statement;
        private readonly Options m_Options;

        public CreateFullTextIndexSqlGenerator(CreateFullTextIndexStatement statement, Options options)
        {
            m_Statement = statement;
            m_Options = options;
        }

        public string GetSql()
        {
            // UseTsqlSyntax alone decides the form. When it is false, the procedure call is used
            // and none of the column, filegroup or WITH options apply.
            var createString
                = m_Statement.UseTsqlSyntax
                    ? GetSqlToCreateFullTextIndex()
                    : GetSqlForPre2005Target();

            return ExistenceChecker
                .AddFullTextIndexCreateIfNeeded(m_Statement.Parent, m_Statement.Parent.CatalogUsedForFullTextIndex, createString, m_Options);
        }

        private string GetSqlToCreateFullTextIndex()
        {
            var createFtIndex = new StringBuilder();
            var withPart = new StringBuilder();

            createFtIndex.Append("CREATE FULLTEXT INDEX ON ");
            createFtIndex.Append(m_Statement.Parent.FullyQualifiedName);

            // Columns are listed inline only when the InlineFulltextFields option is enabled and
            // at least one field is marked IsIncludedInFullTextIndex. Otherwise the index is
            // created with no column list. Each column comes from FullTextIndexColumnSqlGenerator
            // and is followed by ",\r\n".
            if(m_Options.AreAllEnabled(Options.InlineFulltextFields)
               && m_Statement.Parent.Fields.Any(x => x.IsIncludedInFullTextIndex))
            {
                createFtIndex.Append("\r\n(\r\n");

                // The same filter as the Any check, so the loop runs at least once.
                var indexQuery = from x in m_Statement.Parent.Fields where x.IsIncludedInFullTextIndex select x;
                foreach (var indexField in indexQuery)
                {
                    var columnGenerator = new FullTextIndexColumnSqlGenerator(
                        indexField.QualifiedName,
                        indexField.FullTextTypeColumn,
                        indexField.FullTextLanguage);
                    createFtIndex.Append(columnGenerator.GetFullTextFieldSql());
                    createFtIndex.Append(",\r\n");
                }

                // Removes the trailing ",\r\n" (3 characters) left by the loop. At least one field
                // is included here, so the loop always adds it.
                createFtIndex.Length -= 3;

                createFtIndex.Append("\r\n)");
            }
            // The key index is referenced by its QualifiedName.
            createFtIndex.Append(" KEY INDEX ");
            createFtIndex.Append(m_Statement.Parent.KeyIndexForFullTextIndex.QualifiedName);
            createFtIndex.Append(" ON ");
            // ScriptFullTextFileGroup is evaluated for both the opening and the closing
            // parenthesis. Both calls read the same options and table, so the parentheses balance.
            // Example: a full-text filegroup FG2 on a table stored in FG1 gives "ON ([catalog],
            // FILEGROUP [FG2])"; otherwise the result is "ON [catalog]".
            if (ScriptFullTextFileGroup())
            {
                createFtIndex.Append("(");
            }
            createFtIndex.Append("[");
            createFtIndex.Append(m_Statement.Parent.CatalogUsedForFullTextIndex.FullyQualifiedName);
            createFtIndex.Append("]");

            if (ScriptFullTextFileGroup())
            {
                createFtIndex.Append(", FILEGROUP ");
                createFtIndex.Append(Utils.EncloseInSquareBrackets(m_Statement.Parent.FullTextFileGroup));
                createFtIndex.Append(")");
            }

            // Only Off and Manual add text, so Auto leaves the WITH clause without a
            // change-tracking entry. Each entry ends in ", " so that the trim below works.
            switch (m_Statement.Parent.FullTextChangeTracking)
            {
                case FullTextChangeTracking.Off:
                    withPart.Append("CHANGE_TRACKING OFF, ");
                    break;

                case FullTextChangeTracking.Manual:
                    withPart.Append("CHANGE_TRACKING MANUAL, ");
                    break;
            }

            // Stoplists are scripted only when IncludeStoplists is set. None gives STOPLIST OFF, a
            // user stoplist gives its bracketed fully qualified name, and the System type adds
            // nothing.
            if (m_Statement.IncludeStoplists)
            {
                switch (m_Statement.Parent.FullTextStoplistType)
                {
                    case FullTextStoplistType.None:
                        withPart.Append("STOPLIST OFF, ");
                        break;

                    case FullTextStoplistType.UserDefined:
                        withPart.Append("STOPLIST ");
                        withPart.Append(Utils.EncloseInSquareBrackets(m_Statement.Parent.FullTextStoplist.FullyQualifiedName));
                        withPart.Append(", ");
                        break;
                }
            }

            // The clause is skipped when the table has no search property list, even if the
            // statement asks to include one.
            if (m_Statement.IncludeSearchPropertyList && m_Statement.Parent.FullTextSearchPropertyList != null)
            {
                // The property list name is enclosed in square brackets.
                withPart.Append("SEARCH PROPERTY LIST ").Append(Utils.EncloseInSquareBrackets(m_Statement.Parent.FullTextSearchPropertyList.Name)).Append(", ");
            }

            // Removes the final ", ". WITH is emitted only if at least one option was added.
            // Example: Manual tracking with stoplist None turns "CHANGE_TRACKING MANUAL, STOPLIST
            // OFF, " into " WITH CHANGE_TRACKING MANUAL, STOPLIST OFF".
            if (withPart.Length > 0)
            {
                withPart.Length -= 2;
                createFtIndex.Append(" WITH ");
                createFtIndex.Append(withPart);
            }

            return createFtIndex.ToString();
        }

        /// <summary>
        /// True only when IgnoreFileGroups is not fully enabled and the table's full-text filegroup
        /// is set and differs from the table's own filegroup.
        /// </summary>
        private bool ScriptFullTextFileGroup()
        {
            return !m_Options.AreAllEnabled(Options.IgnoreFileGroups)
                   && m_Statement.Parent.FullTextFileGroup != null
                   && m_Statement.Parent.FullTextFileGroup != m_Statement.Parent.FileGroup;
        }

        /// <summary>
        /// Procedure-call form. It passes the table, 'create', the catalog and the key index Name
        /// (not its qualified name) as N'' strings, giving EXEC sp_fulltext_table N'&lt;table&gt;',
        /// 'create', N'&lt;catalog&gt;', N'&lt;key index&gt;'. Columns, filegroup, change tracking,
        /// stoplist and property list are not scripted here.
        /// </summary>
        private string GetSqlForPre2005Target()
        {
            var createFtIndex = new StringBuilder();

            createFtIndex.Append("EXEC sp_fulltext_table N'");
            createFtIndex.Append(m_Statement.Parent.FullyQualifiedName);
            createFtIndex.Append("', 'create', N'");
            createFtIndex.Append(m_Statement.Parent.CatalogUsedForFullTextIndex.FullyQualifiedName);
            createFtIndex.Append("', N'");
            createFtIndex.Append(m_Statement.Parent.KeyIndexForFullTextIndex.Name);
            createFtIndex.Append("'");

            return createFtIndex.ToString();
        }
    }
}
