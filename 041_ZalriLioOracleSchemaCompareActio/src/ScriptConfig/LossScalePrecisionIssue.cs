/*
 * Covers a column difference where changing the datatype may lose scale or precision, defaulting
 * to InputData. GetWarnings returns exactly one warning for each of the two valid resolutions.
 * InputData yields a possible-truncation warning. Skip yields possible or certain truncation,
 * depending on whether the target datatype is a variable-length kind. Each warning names the
 * parent difference, the target column and the source datatype as scripted by DatatypeScripter.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators;
using ZalriLio.Oracle.SchemaCompare.Actions.Text;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	public class LossScalePrecisionIssue : DifferenceIssue
	{
		private readonly ColumnDifference m_ColumnDifference;

		public LossScalePrecisionIssue(ColumnDifference diff)
			: base(diff, IssueType.LossScalePrecision)
		{
			m_ColumnDifference = diff;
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
			
			// Both datatypes are read for every resolution; the target datatype is dereferenced
			// only on the Skip path, while the source datatype is scripted into either warning.
			Datatype targetColumnDatatype = m_ColumnDifference.Datatype.ObjectInTarget;
			Datatype sourceColumnDatatype = m_ColumnDifference.Datatype.ObjectInSource;

			if (ResolutionType == ResolutionType.InputData)
			{
				warnings.Add(new Warning(WarningType.PossibleDataTruncation,
					m_ColumnDifference.GetParent(),
					m_ColumnDifference.ObjectInTarget,
					DatatypeScripter.ScriptDatatype(sourceColumnDatatype)));
			}
			else if (ResolutionType == ResolutionType.Skip)
			{
				// Check if the target is a variable type
				bool variable = false;
				// A Character target counts as variable only for Varchar2 or NVarchar2, so a
				// Character of any other OracleType gives CertainDataTruncation. Other datatypes
				// count as variable when their OracleType is one of the seven listed below, so Raw
				// gives PossibleDataTruncation, while any unlisted type gives
				// CertainDataTruncation.
				var characterType = targetColumnDatatype as Character;
				if (characterType != null)
					variable = characterType.OracleType == OracleType.Varchar2 || characterType.OracleType == OracleType.NVarchar2;
				else if (targetColumnDatatype.OracleType == OracleType.LongRaw ||
					targetColumnDatatype.OracleType == OracleType.Raw ||
					targetColumnDatatype.OracleType == OracleType.VarChar ||
					targetColumnDatatype.OracleType == OracleType.Varchar2 ||
					targetColumnDatatype.OracleType == OracleType.BlobOut ||
					targetColumnDatatype.OracleType == OracleType.CharOut ||
					targetColumnDatatype.OracleType == OracleType.ClobOut)
					variable = true;

				// Both branches pass the same parent, target column and scripted source datatype;
				// only the warning type differs.
				warnings.Add(new Warning(
					variable ? WarningType.PossibleDataTruncation : WarningType.CertainDataTruncation,
					m_ColumnDifference.GetParent(),
					m_ColumnDifference.ObjectInTarget,
					DatatypeScripter.ScriptDatatype(sourceColumnDatatype)));
			}

			return warnings;
		}
	}
}
