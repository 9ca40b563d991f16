/*
 * Scripts the removal of a check constraint that exists only in the target. The base receives the
 * target-side constraint, and GetSql emits one ALTER TABLE drop-constraint statement for it from
 * ConstraintScripter, using the script information.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal sealed class DropCheckConstraintAction : ConstraintAction<ICheckConstraint>
	{
		internal DropCheckConstraintAction(CheckConstraintDifference difference, SyncScriptInformation scriptinfo)
			: base(difference, difference.ObjectInTarget, scriptinfo)
		{
		}

		public override ActionType ActionType => ActionType.DropCheckConstraint;

		internal override IList<string> GetSql()
		{
			return new List<string>()
			{
				ConstraintScripter.GetAlterTableDropConstraintSql(Constraint,ScriptInfo)
			};
		}
	}
}
