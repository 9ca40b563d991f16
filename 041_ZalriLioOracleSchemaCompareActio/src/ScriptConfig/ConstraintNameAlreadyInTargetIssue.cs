/*
 * Offers a choice for a constraint whose name already exists in the target: use a system-generated
 * name (the default) or skip; only Skip adds a clash warning.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Text;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	public class ConstraintNameAlreadyInTargetIssue : DifferenceIssue
	{
		private readonly string m_FullyQualifiedName;

		public string FullyQualifiedName
		{
			get { return m_FullyQualifiedName; }
		}

		public ConstraintNameAlreadyInTargetIssue(string fullyQualifiedName, IDifference diff)
			: base(diff, IssueType.ConstraintNameAlreadyInTarget)
		{
			m_FullyQualifiedName = fullyQualifiedName;
			ResolutionType = ResolutionType.UseSystemName;
		}

		/// <summary>
		/// Returns the clashing fully qualified name passed in, not the name DifferenceIssue would
		/// derive, so IssueCollection.AddIssue would key the issue by that name.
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
				// No object is attached to this warning; the clashing name is the only detail it
				// carries.
				warnings.Add(new Warning(WarningType.ConstraintNameClash, null, m_FullyQualifiedName));
			}

			return warnings;
		}
	}
}
