/*
 * Records that an index difference refers to a target cluster, letting the user include the index
 * (the default) or skip it; only Skip produces a warning.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Text;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	public class ClustersNotSupportedIssue : DifferenceIssue
	{
		private readonly string m_TargetClusterName;
		private readonly IndexDifference m_Diff;

		public ClustersNotSupportedIssue(string targetClusterName, IndexDifference diff)
			: base(diff, IssueType.ClustersNotSupported)
		{
			m_TargetClusterName = targetClusterName;
			m_Diff = diff;
			ResolutionType = ResolutionType.Include;
		}

		/// <summary>
		/// Returns the target cluster name instead of the difference-based name from
		/// DifferenceIssue, so IssueCollection.AddIssue would group this issue by cluster name.
		/// </summary>
		public override string Name
		{
			get { return m_TargetClusterName; }
		}

		public override IList<ResolutionType> GetValidResolutionTypes()
		{
			return new[]
				{
					ResolutionType.Include,
					ResolutionType.Skip
				};
		}

		public override ICollection<Warning> GetWarnings()
		{
			var warnings = new List<Warning>();

			if (ResolutionType == ResolutionType.Skip)
			{
				// The warning carries both the index difference and the cluster name, so it can
				// mention each.
				warnings.Add(new Warning(WarningType.ClustersUnsupported, m_Diff, m_TargetClusterName));
			}

			return warnings;
		}
	}
}
