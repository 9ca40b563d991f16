/*
 * Builds the statement that changes a full-text index's change-tracking mode: "ALTER FULLTEXT
 * INDEX ON <parent> SET CHANGE_TRACKING" followed by a keyword chosen from the statement's enum
 * value. The result is returned directly, with no existence check around it.
 */
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.FullText
{
    internal class AlterFullTextIndexSetChangeTrackingSqlGenerator
    {
        private readonly AlterFullTextIndexSetChangeTrackingStatement m_Statement;

        public AlterFullTextIndexSetChangeTrackingSqlGenerator(AlterFullTextIndexSetChangeTrackingStatement statement)
        {
            m_Statement = statement;
        }

        public string GetSql()
        {
            var sb = new StringBuilder();
            sb.Append("ALTER FULLTEXT INDEX ON ");
            // ParentName is appended unchanged, so any bracketing must already be present.
            sb.Append(m_Statement.ParentName);
            sb.Append(" SET CHANGE_TRACKING ");

            // Auto, Manual and Off map to AUTO, MANUAL and OFF. A value outside these three cases
            // appends no keyword. Example: Manual gives "ALTER FULLTEXT INDEX ON <parent> SET
            // CHANGE_TRACKING MANUAL".
            switch (m_Statement.ChangeTracking)
            {
                case FullTextChangeTracking.Auto:
                    sb.Append("AUTO");
                    break;

                case FullTextChangeTracking.Manual:
                    sb.Append("MANUAL");
                    break;

                case FullTextChangeTracking.Off:
                    sb.Append("OFF");
                    break;
            }

            return sb.ToString();
        }
    }
}
