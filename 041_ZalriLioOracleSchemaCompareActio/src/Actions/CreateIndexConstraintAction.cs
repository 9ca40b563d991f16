/*
 * Builds the ALTER statement that adds an index constraint taken from the source. The statement
 * form depends on the parent: view, materialized view, or table. When the constraint names a
 * dependency index, the constructor records ordering rules, which IsDependent, DependentOn,
 * GetObjectReference and Find expose through IDependentAction. Find then looks in an action list
 * for the create action of that index.
 */
namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    using System.Collections.Generic;
    using System.Linq;
    using ZalriLio.Oracle.SchemaCompare.Comparison;
    using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
    using ZalriLio.Oracle.SchemaCompare.Scripters;

    internal sealed class CreateIndexConstraintAction : ConstraintAction<IIndexConstraint>, IDependentAction
    {
        public override ActionType ActionType => ActionType.CreateIndexConstraint;

        /// <summary>
        /// Construct CreateIndexConstraintAction to add index constraints.
        /// </summary>
        /// <param name="difference">Difference corresponding to the constraint.</param>
        /// <param name="scriptinfo">object name mapping</param>
        internal CreateIndexConstraintAction(IndexConstraintDifference difference, SyncScriptInformation scriptinfo) :
            base(difference, difference.ObjectInSource, scriptinfo)
        {
            // Both the dependency schema and the name must be set. If either is null, IsDependent
            // is false and DependentOn stays null.
            if (Constraint?.DependencyIndexName != null && Constraint?.DependencyIndexSchema != null)
            {
                // The dependency index's create action must run before this one.
                DependentOn = new System.Collections.Generic.Dictionary<ObjectReference, DependencyActionInfo>
                {
                    { new ObjectReference(ObjectType.Index, Constraint.DependencyIndexSchema, Constraint.DependencyIndexName), new DependencyActionInfo(Position.Before, ActionType.CreateObject) }
                };

                // The index difference is matched on its source schema and name. With several
                // matches the first is used; with none the result is null and no drop rule is
                // added.
                var indexDifference = difference.Comparison.Indexes.FirstOrDefault(x => x.ObjectInSource?.Schema == Constraint.DependencyIndexSchema && x.ObjectInSource.Name == Constraint.DependencyIndexName);
                // Example: the constraint exists only in source, and the comparison's index with
                // that source name also has a target object. The drop of that target index is then
                // ordered before this action as well.
                if (indexDifference?.ObjectInTarget != null && difference.ComparisonStatus == ComparisonStatus.OnlyInSource)
                {
                    DependentOn.Add(new ObjectReference(ObjectType.Index, indexDifference.ObjectInTarget.Schema, indexDifference.ObjectInTarget.Name), new DependencyActionInfo(Position.Before, ActionType.DropObject));
                }

                IsDependent = true;
            }
            else
            {
                IsDependent = false;
            }
        }

        internal override IList<string> GetSql()
        {
            string sql;

            // The parent type is tested as view first, then materialized view; anything else gets
            // the table form.
            if (Constraint.Parent is IView)
            {
                sql = IndexConstraintScripter.GetAlterViewConstraintSql(Constraint, new ConstraintScriptOptions(false), ScriptInfo);
            }
            else if (Constraint.Parent is IMaterializedView)
            {
                sql = IndexConstraintScripter.GetAlterMaterializedViewConstraintSql(Constraint, new ConstraintScriptOptions(false), ScriptInfo);
            }
            else
            {
                sql = IndexConstraintScripter.GetAlterTableConstraintSql(Constraint, new ConstraintScriptOptions(false), ScriptInfo);
            }

            return new[] { sql };
        }

        public bool IsDependent { get; }

        public Dictionary<ObjectReference, DependencyActionInfo>? DependentOn { get; }

        /// <summary>
        /// Returns DependentOn as is, so the result is null whenever IsDependent is false.
        /// </summary>
        public Dictionary<ObjectReference, DependencyActionInfo> GetObjectReference()
        {
            return DependentOn!;
        }

        /// <summary>
        /// Scans for any CreateObjectAction over IIndex, including CreateIndexAction, whose source
        /// object matches the dependency schema and name. Returns the first match, or null.
        /// </summary>
        public Action? Find(LinkedList<Action> actions)
        {
            return actions.OfType<CreateObjectAction<IIndex>>().FirstOrDefault(x => x.Difference.ObjectInSource.Schema == Constraint.DependencyIndexSchema && x.Difference.ObjectInSource.Name == Constraint.DependencyIndexName);
        }
    }
}
