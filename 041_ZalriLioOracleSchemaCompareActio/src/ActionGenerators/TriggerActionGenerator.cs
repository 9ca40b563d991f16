/*
 * Produces trigger actions in two ways. Initialize subscribes to the table and view generators'
 * rebuild events, and their handlers append matching triggers to the rebuilding object's action
 * group. The normal pass skips triggers whose base table or view is listed for rebuild in the
 * action state. Modified triggers get a drop and create, an ENABLE/DISABLE alter, or a PL/SQL
 * modify action, depending on which properties differ.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.Scripters;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	[ActionGenerator(typeof(TriggerDifference))]
	internal sealed class TriggerActionGenerator : DatabaseObjectActionGenerator<ITrigger, TriggerDifference>
	{
		private ActionGenerators.Table.TableActionGenerator m_TableActionGenerator;
		private ViewActionGenerator m_ViewActionGenerator;

		public TriggerActionGenerator() :
			base(PLSQLScripter.ScriptObject, true)
		{
		}

		/// <summary>
		/// Runs with the factory so the event subscriptions exist before any table or view rebuild
		/// is raised; the handlers rely on the two stored generators.
		/// </summary>
		protected override void Initialize(ActionGeneratorFactory factory)
		{
			m_TableActionGenerator = (ActionGenerators.Table.TableActionGenerator)(object)factory.GetGenerator<TableDifference>();
			m_TableActionGenerator.TableRebuild += TableRebuild;
			m_ViewActionGenerator = (ViewActionGenerator)(object)factory.GetGenerator<ViewDifference>();
			m_ViewActionGenerator.ViewRebuild += ViewRebuild;
		}

		private void ViewRebuild(object sender, ObjectNotificationEventArgs<ViewDifference> e)
		{
			// The string is compared with the trigger's BaseObjectType, so it must match that text
			// exactly.
			Rebuild(e.NotificationObject, "VIEW", e.ActionGroup, e.ActionState);
		}

		private void TableRebuild(object sender, ObjectNotificationEventArgs<TableDifference> e)
		{
			Rebuild(e.NotificationObject, "TABLE", e.ActionGroup, e.ActionState);
		}

		/// <summary>
		/// Scans every trigger difference in the comparison and takes those whose target trigger
		/// sits on the rebuilt object, matched on schema, name and BaseObjectType. Included
		/// OnlyInTarget triggers are skipped by the status test. Triggers without a target object
		/// are skipped because the match uses the target's base object.
		/// </summary>
		private void Rebuild(ISchemaObjectDifference diff, string objectName, ActionGroup actionGroup, ActionState state)
		{
			var scriptedObject = diff.ObjectInTarget;

			foreach (var trgDiff in state.Comparison.Triggers)
			{
				var rebuild = (trgDiff.ComparisonStatus == ComparisonStatus.Equal ||
							  (trgDiff.ComparisonStatus == ComparisonStatus.OnlyInTarget && !trgDiff.Include) ||
							  trgDiff.ComparisonStatus == ComparisonStatus.OnlyInSource ||
							  trgDiff.ComparisonStatus == ComparisonStatus.Different);

				if (!rebuild) continue;
				if (trgDiff.ObjectInTarget == null) continue;
				if (trgDiff.ObjectInTarget.BaseObjectSchema != scriptedObject.Schema ||
					  trgDiff.ObjectInTarget.BaseObjectName != scriptedObject.Name ||
					  trgDiff.ObjectInTarget.BaseObjectType != objectName)
					continue;
				//rebuild it

				if (trgDiff.ComparisonStatus == ComparisonStatus.OnlyInSource ||
					(trgDiff.ComparisonStatus == ComparisonStatus.OnlyInTarget && !trgDiff.Include) ||
					(trgDiff.ComparisonStatus == ComparisonStatus.Different && !trgDiff.Include))
				{
					// For triggers that are not being synchronized or exist only in the source,
					// the target's current trigger is recreated as it is, and the group records a
					// drop and a create of the same target reference.
					actionGroup.ActionsList.AddLast(new RecreateObjectAction<ITrigger>(trgDiff, PLSQLScripter.ScriptRecreateObject, true, state.ScriptInfo));
					actionGroup.Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(new ObjectReference(trgDiff.ObjectInTarget), ActionGroupType.Drop));
					actionGroup.Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(new ObjectReference(trgDiff.ObjectInTarget), ActionGroupType.Create));
				}
				else
				{
					// Equal triggers and included Different triggers are created from the
					// comparison, so the group records a drop of the target reference and a create
					// of the source reference.
					actionGroup.ActionsList.AddLast(Create(trgDiff, state));

					actionGroup.Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(new ObjectReference(trgDiff.ObjectInTarget), ActionGroupType.Drop));
					actionGroup.Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(new ObjectReference(trgDiff.ObjectInSource), ActionGroupType.Create));
				}
			}
		}

		/// <summary>
		/// Only the filtered differences reach the base generator's drop, create and modify steps.
		/// </summary>
		protected override void AddActions(IEnumerable<TriggerDifference> differences, ActionState state)
		{
			base.AddActions(FilterTriggerDifferencesOnRebuiltObjects(differences, state), state);
		}

		/// <summary>
		/// Runs lazily, so the rebuild maps are read while the base generator enumerates. A trigger
		/// on a table or view found in TablesToRebuild or ViewsToRebuild is left out, because that
		/// object is being rebuilt. Triggers with no target object or another base type pass
		/// through.
		/// </summary>
		private static IEnumerable<TriggerDifference> FilterTriggerDifferencesOnRebuiltObjects(IEnumerable<TriggerDifference> differences, ActionState state)
		{
			foreach (var difference in differences)
			{
				var target = difference.ObjectInTarget;
				if (target != null && (target.BaseObjectType == "VIEW" || target.BaseObjectType == "TABLE"))
				{
					// Only "VIEW" and "TABLE" reach this line, so this choice covers both cases.
					var objectType = target.BaseObjectType == "VIEW" ? ObjectType.View : ObjectType.Table;

					var targetObject = new ObjectReference(objectType, target.BaseObjectSchema, target.BaseObjectName);

					if ((targetObject.ObjectType == ObjectType.Table && state.TablesToRebuild.ContainsKey(targetObject))
					 || (targetObject.ObjectType == ObjectType.View && state.ViewsToRebuild.ContainsKey(targetObject)))
					{
						// we are rebuilding, there is no need to drop
						continue;
					}
				}
				yield return difference;
			}
		}

		protected override void AddModifyActions(IEnumerable<TriggerDifference> differences, ActionState state)
		{
			foreach(var d in differences)
			{
				// A change of base object or editionable flag is scripted as a drop then a create
				// inside one alter group.
				if((d.BaseObjectNameDifferent) || (d.BaseObjectSchemaDifferent) || (d.BaseObjectTypeDifferent) || (d.EditionableDifferent))
				{
					var group = state.AddActionGroup(d, ActionGroupType.Alter);
					group.ActionsList.AddLast(Drop(d, state));
					group.ActionsList.AddLast(Create(d, state));
				}
				else if(d.EnabledDifferent && !d.TextDifferent)
					// Can use the ALTER TRIGGER <name> [ENABLE | DISABLE] syntax.
					// Except if the Text is different as well.
				{
					var action = new ModifyTriggerAction(d, state.ScriptInfo);
					state.AddAction(d, action);
				}
				else
				{
					// Every remaining change, including text changes, uses the general PL/SQL
					// modify action.
					var action = new ModifyPLSQLObjectAction<ITrigger>(d, state.ScriptInfo);
					state.AddAction(d, action);
				}
			}
		}
	}
}
