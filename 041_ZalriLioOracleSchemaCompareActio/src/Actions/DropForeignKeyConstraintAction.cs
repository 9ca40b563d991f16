/*
 * Drops a foreign key constraint that exists only in the target, and picks the statement form from
 * the kind of object that owns the constraint.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal sealed class DropForeignKeyConstraintAction : ConstraintAction<IForeignKeyConstraint>
	{
		internal DropForeignKeyConstraintAction(ForeignKeyConstraintDifference difference, SyncScriptInformation scriptinfo)
			: base(difference, difference.ObjectInTarget, scriptinfo)
		{
		}

		public override ActionType ActionType => ActionType.DropForeignKeyConstraint;

		internal override IList<string> GetSql()
		{
			string sql;
			var view = Constraint.Parent as IView;

			// A constraint on a view needs the ALTER VIEW form. Any other parent, including a null
			// one, gives a null cast result and falls through to the ALTER TABLE form.
			if (view != null)
			{
				sql = ConstraintScripter.GetAlterViewDropConstraintSql(Constraint, ScriptInfo);
			}
			else
			{
				sql = ConstraintScripter.GetAlterTableDropConstraintSql(Constraint, ScriptInfo);
			}

			return new List<string>() { sql };
		}
	}
}
