/*
 * Drops the clustering clause of a target table as a ModifyTable step. It keeps the owning table
 * difference so the action is filed under that table and identified by it. GetSql emits a single
 * ALTER TABLE ... DROP CLUSTERING statement against the mapped name of the clustering's parent.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal class DropClusteringAction : SingleDifferenceAction<ClusteringDifference>
	{
		private readonly TableDifference m_TableDifference;
		private readonly ITable m_Parent;

		public DropClusteringAction(TableDifference tableDifference, ClusteringDifference diff, SyncScriptInformation scriptinfo)
			: base(diff, scriptinfo)
		{
			m_TableDifference = tableDifference;
			m_Parent = m_TableDifference.ObjectInTarget;
		}

		public override ISchemaObjectDifference TopLevelDifference => m_TableDifference;

		public override ActionType ActionType => ActionType.ModifyTable;

		/// <summary>
		/// Example: a table clustered on DEPTNO and HIREDATE gives its fully qualified name
		/// followed by "DEPTNO HIREDATE", joined with spaces; with no clustering, only the table
		/// name is used.
		/// </summary>
		internal override string ActionIdentifier
		{
			get
			{
				return m_Parent.Clustering != null
					? m_Parent.FullyQualifiedName + " " +
						StringUtils.GetList(m_Parent.Clustering.ClusteringColumns, c => c.ColumnName, ' ')
					: m_Parent.FullyQualifiedName;
			}
		}

		internal override IList<string> GetSql()
		{
			return new List<string>()
			{
				"ALTER TABLE " + ScriptInfo.GetMappedFQN(Difference.ObjectInTarget.Parent) + " DROP CLUSTERING"
			};
		}
	}
}
