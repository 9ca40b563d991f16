/*
 * Marks a grant difference as redundant; Include is the only resolution, the name is always
 * "Redundant", and no warnings are ever produced.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	public class GrantRedundantIssue : DifferenceIssue
	{
		public GrantRedundantIssue(IDifference difference)
			: base(difference, IssueType.GrantRedundant)
		{
			// With Include, WarningText looks up the resource key SkipGrantRedundant and falls
			// back to the generic skip message if that key is absent; HeaderText falls back to the
			// enum name.
			ResolutionType = ResolutionType.Include;
		}

		public override string Name
		{
			get { return "Redundant"; }
		}

		public override IList<ResolutionType> GetValidResolutionTypes()
		{
			return new[] { ResolutionType.Include };
		}

		public override ICollection<Warning> GetWarnings()
		{
			return new Warning[0];
		}
	}
}
