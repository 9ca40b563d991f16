/*
 * Scripts adding the source table's clustering to the target table as a single ALTER TABLE
 * statement. The table difference supplies both sides: the clustering and its identifier come from
 * the source table, while the statement names the target table through the script information's
 * name mapping. The clustering text is built by ClusteringScripter into a StringWriter and then
 * appended after the ADD keyword. When the source table has no clustering, GetSql returns an empty
 * list, so the action adds nothing to the script.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal class AddClusteringAction : SingleDifferenceAction<ClusteringDifference>
    {
        private readonly TableDifference m_TableDifference;
        private readonly ITable m_Parent;
        private readonly IClustering m_Clustering;
        /// <summary>
        /// Holds the same object as the base class ScriptInfo, kept here as the IScriptInformation
        /// that ClusteringScripter takes.
        /// </summary>
        private readonly IScriptInformation m_ScriptInfo;

        public AddClusteringAction(TableDifference tableDifference, ClusteringDifference diff, SyncScriptInformation scriptinfo)
            : base(diff, scriptinfo)
        {
            m_TableDifference = tableDifference;
            m_Parent = m_TableDifference.ObjectInSource;
            m_ScriptInfo = scriptinfo;
            // Null-conditional, so a missing source table or clustering leaves this null and
            // GetSql produces no statement.
            m_Clustering = m_TableDifference?.ObjectInSource?.Clustering;
        }

        public override ISchemaObjectDifference TopLevelDifference
        {
            // Reports the whole table difference rather than the single clustering difference
            // passed to the base class.
            get { return m_TableDifference; }
        }

        public override ActionType ActionType
        {
            get { return ActionType.ModifyTable; }
        }

        internal override string ActionIdentifier
        {
            // Reads the clustering from the source table; the column list is omitted when
            // that table has no clustering.
            get { return m_Parent.FullyQualifiedName + " " + m_Parent.Clustering?.ClusteringColumns.GetList(c => c.ColumnName, ' '); }
        }

        internal override IList<string> GetSql()
        {
            if (null != m_Clustering)
            {
                // The scripter writes the clustering clause into this writer, and its text becomes
                // the tail of the ALTER TABLE statement.
                var sw = new StringWriter();
                new ClusteringScripter().AppendClusteringDefinition(sw, m_ScriptInfo, m_Clustering);
                string clustering = sw.ToString();

                return new[]
                    {
                        "ALTER TABLE " + ScriptInfo.GetMappedFQN(
                            m_TableDifference.ObjectInTarget) + " ADD " + clustering
                    };
            }
            return new List<string>();
        }
    }
}
