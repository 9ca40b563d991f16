/*
 * Flags a grant or revoke of privileges to or from the grantee itself; Include is the only
 * resolution and no warnings are produced.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	public class GrantToFromYourselfIssue : DifferenceIssue
	{
		public GrantToFromYourselfIssue(IDifference difference)
			: base(difference, IssueType.GrantRevokePrivilegesToFromYourself)
		{
			ResolutionType = ResolutionType.Include;
		}

		public override string Name
		{
			// HeaderText has no case for this IssueType, so the header falls back to the enum name
			// GrantRevokePrivilegesToFromYourself.
			get { return "Grant to yourself"; }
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
