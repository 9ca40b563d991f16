/*
 * Holds what is shared while sync issues are found: the issue collection, the comparison, the
 * object mapper, and the set of tables whose rebuild the table action generator announces.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	internal sealed class FindSyncIssuesState
	{
		private readonly HashSet<TableDifference> m_TablesToRebuild = new HashSet<TableDifference>();

		public IssueCollection Issues { get; } = new IssueCollection();

		/// <summary>
		/// Subscribes to TableRebuild on the generator the factory returns for TableDifference; the
		/// cast throws InvalidCastException if that generator is not a TableActionGenerator, and
		/// only rebuilds raised after this runs are recorded.
		/// </summary>
		public FindSyncIssuesState(ActionGeneratorFactory factory, DatabaseComparison comparison, IObjectMapper mapper)
		{
			((TableActionGenerator)factory.GetGenerator<TableDifference>()).TableRebuild += TableRebuild;

			Comparison = comparison;
			ObjectMapper = mapper;
		}

		private void TableRebuild(object sender, ObjectNotificationEventArgs<TableDifference> e)
		{
			// The set is a HashSet, so a table announced more than once is stored once.
			m_TablesToRebuild.Add(e.NotificationObject);
		}

		public ICollection<TableDifference> TablesToRebuild
		{
			// Returns the live set, not a copy; AddNotNullIssue.GetWarnings checks it with
			// Contains.
			get { return m_TablesToRebuild; }
		}

		public IObjectMapper ObjectMapper { get; }

		public DatabaseComparison Comparison { get; }
	}
}
