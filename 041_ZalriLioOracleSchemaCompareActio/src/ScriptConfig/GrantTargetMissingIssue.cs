/*
 * Flags a grant whose target object is missing and names the issue after that object's fully
 * qualified name; the user can include the grant (the default) or skip it, and only Skip adds a
 * warning.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	public class GrantTargetMissingIssue : DifferenceIssue
	{
		private readonly string m_MissingObjectFQN;

		public GrantTargetMissingIssue(IDifference difference, string missingFqn)
			: base(difference, IssueType.GrantTargetMissing)
		{
			m_MissingObjectFQN = missingFqn;
			ResolutionType = ResolutionType.Include;
		}

		public override string Name
		{
			get { return m_MissingObjectFQN; }
		}

		public override IList<ResolutionType> GetValidResolutionTypes()
		{
			return new[] { ResolutionType.Include, ResolutionType.Skip };
		}

		public override ICollection<Warning> GetWarnings()
		{
			var warnings = new List<Warning>();

			if (ResolutionType == ResolutionType.Skip)
			{
				// The warning has no object attached and carries only the missing object's name.
				warnings.Add(new Warning(WarningType.GrantTargetMissing, null, m_MissingObjectFQN));
			}

			return warnings;
		}
	}
}
