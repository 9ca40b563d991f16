/*
 * Drops an index constraint found only in the target. When the constraint records an index it
 * depends on, the action declares that dependency so the drop can be ordered against the index's
 * drop. GetSql picks the ALTER form from the constraint's parent type.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal sealed class DropIndexConstraintAction : ConstraintAction<IIndexConstraint>, IDependentAction
	{
		public bool IsDependent { get; }

		public Dictionary<ObjectReference, DependencyActionInfo> DependentOn { get; }

		internal DropIndexConstraintAction(IndexConstraintDifference difference, SyncScriptInformation scriptInfo)
			: base(difference, difference.ObjectInTarget, scriptInfo)
			{
			var constraint = Constraint;
			// Both the schema and the name of the dependency index must be set; otherwise
			// DependentOn stays null and IsDependent is false.
			if (constraint != null && constraint.DependencyIndexName != null && constraint.DependencyIndexSchema != null)
			{
				DependentOn = new Dictionary<ObjectReference, DependencyActionInfo>()
				{
					{
						new ObjectReference(ObjectType.Index, Constraint.DependencyIndexSchema,
										   Constraint.DependencyIndexName),
						new DependencyActionInfo(Position.After, ActionType.DropObject)
					}
				};

				IsDependent = true;
				return;
			}
			IsDependent = false;
		}

		public override ActionType ActionType => ActionType.DropIndexConstraint;

		internal override IList<string> GetSql()
		{
			string sql;

			// Views and materialized views have their own ALTER forms; every other parent, tables
			// included, uses ALTER TABLE.
			switch (Constraint.Parent)
			{
				case IView _:
					sql = IndexConstraintScripter.GetAlterViewDropConstraintSql(Constraint, ScriptInfo);
					break;
				case IMaterializedView _:
					sql = IndexConstraintScripter.GetAlterMaterializedViewDropConstraintSql(Constraint, ScriptInfo);
					break;
				default:
					sql = IndexConstraintScripter.GetAlterTableDropConstraintSql(Constraint, ScriptInfo);
					break;
			}

			return new List<string>() { sql };
		}
	}
}
