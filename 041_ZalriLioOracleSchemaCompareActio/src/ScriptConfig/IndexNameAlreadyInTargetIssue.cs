/*
 * Offers a choice for an index whose name already exists in the target: use a system-generated
 * name (the default) or skip; only Skip adds an index name clash warning.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Text;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	public class IndexNameAlreadyInTargetIssue : DifferenceIssue
	{
		private readonly string m_FullyQualifiedName;

		public string FullyQualifiedName
		{
			get { return m_FullyQualifiedName; }
		}

		public IndexNameAlreadyInTargetIssue(string fullyQualifiedName, IDifference diff)
			: base(diff, IssueType.IndexNameAlreadyInTarget)
		{
			m_FullyQualifiedName = fullyQualifiedName;
			ResolutionType = ResolutionType.UseSystemName;
		}

		/// <summary>
		/// Returns the clashing fully qualified name supplied to the constructor instead of the
		/// name DifferenceIssue derives, so IssueCollection.AddIssue would group the issue under
		/// that name.
		/// </summary>
		public override string Name
		{
			get { return m_FullyQualifiedName; }
		}

		public override IList<ResolutionType> GetValidResolutionTypes()
		{
			return new[]
				{
					ResolutionType.UseSystemName,
					ResolutionType.Skip,
				};
		}

		public override ICollection<Warning> GetWarnings()
		{
			var warnings = new List<Warning>();

			if (ResolutionType == ResolutionType.Skip)
			{
				warnings.Add(new Warning(WarningType.IndexNameClash, null, m_FullyQualifiedName));
			}

			return warnings;
		}
	}
}
