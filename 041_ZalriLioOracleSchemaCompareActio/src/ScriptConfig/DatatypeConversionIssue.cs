/*
 * Covers a column difference whose datatype has to be converted, defaulting to InputData so the
 * user can supply a value; only InputData raises an ensure-data-format warning, and Skip yields
 * none.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Text;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	public class DatatypeConversionIssue : DifferenceIssue
	{
		private readonly ColumnDifference m_ColumnDifference;
		
		public DatatypeConversionIssue(ColumnDifference diff)
			: base(diff, IssueType.DatatypeConversion)
		{
			m_ColumnDifference = diff;
			// DifferenceIssues.HasDatatypeConversion reads this resolution and Data, and prefers
			// this issue over a LossScalePrecisionIssue in the same group.
			ResolutionType = ResolutionType.InputData;
		}

		public override IList<ResolutionType> GetValidResolutionTypes()
		{
			return new[]
				{
					ResolutionType.InputData,
					ResolutionType.Skip
				};
		}

		public override ICollection<Warning> GetWarnings()
		{
			var warnings = new List<Warning>();

			if (ResolutionType == ResolutionType.InputData)
				warnings.Add(WarningUtils.CreateEnsureDataFormatWarning(m_ColumnDifference));

			return warnings;
		}
	}
}
