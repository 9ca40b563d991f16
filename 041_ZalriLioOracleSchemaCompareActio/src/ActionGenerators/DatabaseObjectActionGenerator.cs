/*
 * Holds the create and drop handling shared by schema object generators and leaves modify handling
 * to subclasses. Creates and drops go through the overridable Create and Drop factories, which
 * build actions around the scripter delegate and PL/SQL flag given to the constructor. CreateFirst
 * and DropLast send the same actions to the state's start and end lists instead. Each difference
 * handled here is reported to the state through ObjectProcessed. Static helpers collect
 * tablespaces outside a fixed set of names, and add warnings for SecureFile LOB storage and for
 * new foreign keys that reference unmapped schemas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using Action = ZalriLio.Oracle.SchemaCompare.Actions.Actions.Action;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	internal abstract class DatabaseObjectActionGenerator<TObj, TDiff> : ComparisonActionGenerator<TObj, TDiff> where TObj : ISchemaObject where TDiff : SchemaObjectDifference<TObj>
	{
		/// <summary>
		/// Adds the name only when it is not null and not one of the five listed names. Matching is
		/// case-sensitive, and duplicates are not filtered here, so whether they collapse depends
		/// on the collection passed in.
		/// </summary>
		protected static void FindNonstandardTablespaces(string tablespace, ICollection<string> tablespaces)
		{
			HashSet<string> standardTablespaces = new HashSet<string>
			{
				"SYS",
				"SYSTEM",
				"SYSAUX",
				"TEMP",
				"USERS"
			};
			if (tablespace != null && !standardTablespaces.Contains(tablespace))
			{
				tablespaces.Add(tablespace);
			}
		}

		protected static void FindNonstandardTablespaces(IStorage storage, ICollection<string> tablespaces)
		{
			DatabaseObjectActionGenerator<TObj, TDiff>.FindNonstandardTablespaces(storage.Tablespace, tablespaces);
		}

		/// <summary>
		/// Collects the tablespace of the segment and of each of its LOB partitions into the same
		/// collection. Each qualifying partition can add a SecureFile warning against the same
		/// difference.
		/// </summary>
		protected static void AddStorageWarnings(ISegmentStorage storage, ICollection<string> tablespaces, ISchemaObjectDifference diff, ActionState state)
		{
			DatabaseObjectActionGenerator<TObj, TDiff>.FindNonstandardTablespaces(storage, tablespaces);
			foreach (ILobPartition lobPartition in storage.LobPartitions)
			{
				DatabaseObjectActionGenerator<TObj, TDiff>.AddStorageWarnings(lobPartition, tablespaces, diff, state);
			}
		}

		private static void AddStorageWarnings(ILobPartition lobPartition, ICollection<string> tablespaces, ISchemaObjectDifference diff, ActionState state)
		{
			DatabaseObjectActionGenerator<TObj, TDiff>.FindNonstandardTablespaces(lobPartition, tablespaces);
			// ElevenG (110) is the first target version that accepts SecureFile LOBs; older targets
			// get a warning instead of failing.
			if (state.TargetVersion < DatabaseVersion.ElevenG && lobPartition.SecureFile)
			{
				state.Warnings.Add(WarningType.SecurefileLobUnsupported, diff, new object[0]);
			}
		}

		/// <summary>
		/// Both arguments are stored unchanged and reach only the actions built by the default
		/// Create.
		/// </summary>
		protected DatabaseObjectActionGenerator(Func<TObj, ScriptInformation, RegionCollection> createScripter, bool plsql)
		{
			this.m_Scripter = createScripter;
			this.m_Plsql = plsql;
		}

		/// <summary>
		/// Builds no actions here; it only reports each difference as processed.
		/// </summary>
		protected override void PrepareActions(IEnumerable<TDiff> differences, ActionState state)
		{
			foreach (TDiff tdiff in differences)
			{
				state.ObjectProcessed();
			}
		}

		protected override void AddCreateActions(IEnumerable<TDiff> differences, ActionState state)
		{
			foreach (TDiff tdiff in differences)
			{
				// Child actions go into the same group as the create action, after it.
				ActionGroup ag = state.AddAction(tdiff, this.Create(tdiff, state));
				this.AddCreateChildActions(tdiff, ag, state);
				state.ObjectProcessed();
			}
		}

		protected virtual void AddCreateChildActions(TDiff diff, ActionGroup actionGroup, ActionState state)
		{
		}

		protected override void AddDropActions(IEnumerable<TDiff> differences, ActionState state)
		{
			foreach (TDiff tdiff in differences)
			{
				state.AddAction(tdiff, this.Drop(tdiff, state));
				state.ObjectProcessed();
			}
		}

		/// <summary>
		/// Subclasses override Create and Drop to change the action that is built.
		/// AddCreateActions, AddDropActions, CreateFirst, DropLast and FunctionActionGenerator's
		/// drop-and-recreate all go through these two methods.
		/// </summary>
		protected virtual Action Create(TDiff d, ActionState state)
		{
			return new CreateObjectAction<TObj>(d, this.m_Scripter, this.m_Plsql, state.ScriptInfo);
		}

		protected virtual Action Drop(TDiff d, ActionState state)
		{
			return new DropObjectAction<TObj>(d, state.ScriptInfo);
		}

		/// <summary>
		/// Bypasses state.AddAction. Each difference gets a new Create group that holds only its
		/// create action, and that group is added to StartActions.
		/// </summary>
		protected void CreateFirst(IEnumerable<TDiff> differences, ActionState state)
		{
			foreach (TDiff tdiff in differences)
			{
				ActionGroup actionGroup = new ActionGroup(SchemaCompare.Actions.Utils.GetTargetObjectReference(tdiff, state.ScriptInfo), ActionGroupType.Create);
				actionGroup.ActionsList.AddFirst(this.Create(tdiff, state));
				state.StartActions.Add(actionGroup);
				state.ObjectProcessed();
			}
		}

		/// <summary>
		/// Mirror of CreateFirst. Each drop gets its own Drop group, which is added to EndActions.
		/// </summary>
		protected void DropLast(IEnumerable<TDiff> differences, ActionState state)
		{
			foreach (TDiff tdiff in differences)
			{
				ActionGroup actionGroup = new ActionGroup(SchemaCompare.Actions.Utils.GetTargetObjectReference(tdiff, state.ScriptInfo), ActionGroupType.Drop);
				actionGroup.ActionsList.AddFirst(this.Drop(tdiff, state));
				state.EndActions.Add(actionGroup);
				state.ObjectProcessed();
			}
		}

		/// <summary>
		/// Acts only for a Different object with at least one foreign key that exists only in the
		/// source. For each such key it checks the schema of the parent of the referenced index.
		/// Example: new keys referencing HR, HR and SALES, with only SALES mapped, give one HR
		/// warning, because the second HR is found among the warnings already added.
		/// </summary>
		protected void AddWarningAboutRequiredReferencedSchema(ISchemaObjectDifference diff, ActionState state, IList<ForeignKeyConstraintDifference> constDiff)
		{
			if (!DatabaseObjectActionGenerator<TObj, TDiff>.NoWarningAboutRequiredReferencedSchemaNeeded(diff, constDiff))
			{
				foreach (string fkReferencedSchema in from fk in constDiff.Where((ForeignKeyConstraintDifference x) => x.ComparisonStatus == ComparisonStatus.OnlyInSource)
				select fk.ObjectInSource.ReferencedIndex.Parent.Schema)
				{
					if (DatabaseObjectActionGenerator<TObj, TDiff>.IsMappedSchemaNeedingWarning(diff, state, fkReferencedSchema))
					{
						state.Warnings.Add(WarningType.RequiredReferencedSchema, diff, new object[]
						{
							fkReferencedSchema
						});
					}
				}
			}
		}

		private static bool NoWarningAboutRequiredReferencedSchemaNeeded(IDifference diff, IList<ForeignKeyConstraintDifference> constDiff)
		{
			return diff.ComparisonStatus != ComparisonStatus.Different || !constDiff.Any((ForeignKeyConstraintDifference x) => x.ComparisonStatus == ComparisonStatus.OnlyInSource);
		}

		private static bool IsMappedSchemaNeedingWarning(ISchemaObjectDifference diff, ActionState state, string fkReferencedSchema)
		{
			// True when the schema is unmapped and no RequiredReferencedSchema warning for this
			// same difference already names it.
			return !state.ScriptInfo.IsMappedSchema(fkReferencedSchema) && !state.Warnings.Any((Warning x) => x.Difference == diff && x.WarningType == WarningType.RequiredReferencedSchema && x.ExtraArgs.Any((object y) => string.Equals((string)y, fkReferencedSchema)));
		}

		/// <summary>
		/// Script builder passed to each CreateObjectAction that Create makes.
		/// </summary>
		private readonly Func<TObj, ScriptInformation, RegionCollection> m_Scripter;

		/// <summary>
		/// Passed together with m_Scripter to CreateObjectAction.
		/// </summary>
		private readonly bool m_Plsql;
	}
}
