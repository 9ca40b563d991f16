/*
 * Models the choice for a column difference that would add a NOT NULL column: AllowNull, InputData
 * or Skip, starting at Skip. GetWarnings turns the current resolution into warnings. It reads the
 * shared FindSyncIssuesState to learn which tables are being rebuilt, so the rebuild notifications
 * must have arrived before warnings are read. DifferenceIssues reads IsForceNotNullToNull and
 * IsInsertValue to decide how the column is scripted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	internal sealed class AddNotNullIssue : DifferenceIssue
	{
		private readonly FindSyncIssuesState m_State;
		private readonly ColumnDifference m_ColumnDifference;

		internal AddNotNullIssue(ColumnDifference diff, FindSyncIssuesState state)
			: base(diff, IssueType.InsertNotNull)
		{
			m_ColumnDifference = diff;
			m_State = state;
			// Set after the fields so the base setter checks the value against the list below;
			// Skip is in that list, so this assignment cannot throw.
			ResolutionType = ResolutionType.Skip;
		}

		public override IList<ResolutionType> GetValidResolutionTypes()
		{
			return new[]
			       	{
			       		ResolutionType.AllowNull,
			       		ResolutionType.InputData,
			       		ResolutionType.Skip
			       	};
		}

		public override ICollection<Warning> GetWarnings()
		{
			ICollection<Warning> warnings = new List<Warning>();

			if (ResolutionType == ResolutionType.InputData)
				warnings.Add(WarningUtils.CreateEnsureDataFormatWarning(m_ColumnDifference));

			if (ResolutionType == ResolutionType.Skip)
				warnings.Add(WarningUtils.CreateAddNotNullConstraintColumnWarning(m_ColumnDifference));

			// The cast runs for every resolution, so a column whose parent is not a
			// TableDifference throws InvalidCastException here, even under AllowNull.
			TableDifference tableDiff = (TableDifference)(m_ColumnDifference).GetParent();

			// The AddingDefaultForIssue warning is added only when all three hold: InputData is
			// chosen, the table is not in TablesToRebuild, and the status is OnlyInTarget.
			if (ResolutionType == ResolutionType.InputData)
			{
				// if we are going to rebuild, no need to warn
				if (!m_State.TablesToRebuild.Contains(tableDiff))
				{
					// if this column is already in the target database we don't need to warn, 
					// as it would already contain data
					if (m_ColumnDifference.ComparisonStatus == ComparisonStatus.OnlyInTarget)
						warnings.Add(new Warning(WarningType.AddingDefaultForIssue, tableDiff, m_ColumnDifference.ObjectInSource));
				}
			}

			return warnings;
		}
		
		internal bool IsForceNotNullToNull()
		{
			return IssueType == IssueType.InsertNotNull
				&& (ResolutionType == ResolutionType.AllowNull);
		}

		internal bool IsInsertValue(out string value)
		{
			value = null;

			if (IssueType == IssueType.InsertNotNull && ResolutionType == ResolutionType.InputData)
			{
				// Data can still be null if no value was entered, and the method returns true
				// regardless, so callers must handle a null value.
				value = Data;
				return true;
			}

			return false;
		}
	}
}
