/*
 * Builds the statement that sets which stoplist a full-text index uses: "ALTER FULLTEXT INDEX ON
 * <parent> SET STOPLIST" followed by SYSTEM, OFF or a bracketed user stoplist name. The result is
 * returned directly, with no existence check around it.
 */
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.FullText
{
    internal class AlterFullTextIndexSetStoplistSqlGenerator
    {
        private readonly AlterFullTextIndexSetStoplistStatement m_Statement;

        public AlterFullTextIndexSetStoplistSqlGenerator(AlterFullTextIndexSetStoplistStatement statement)
        {
            m_Statement = statement;
        }

        public string GetSql()
        {
            var sb = new StringBuilder();
            sb.Append("ALTER FULLTEXT INDEX ON ");
            sb.Append(m_Statement.ParentName);
            sb.Append(" SET STOPLIST ");

            switch (m_Statement.StoplistType)
            {
                case FullTextStoplistType.System:
                    sb.Append("SYSTEM");
                    break;
                // Having no stoplist is written with the keyword OFF.
                case FullTextStoplistType.None:
                    sb.Append("OFF");
                    break;
                case FullTextStoplistType.UserDefined:
                    // A user-defined stoplist is written by its Name, passed through
                    // Utils.EncloseInSquareBracketsIfNotNull. Example: a stoplist named Legal
                    // becomes the bracketed name after "SET STOPLIST ".
                    sb.Append(Utils.EncloseInSquareBracketsIfNotNull(m_Statement.Stoplist.Name));
                    break;
            }

            return sb.ToString();
        }
    }
}
