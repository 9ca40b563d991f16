/*
 * Turns sequence differences into script actions. PrepareActions marks each differing sequence
 * that must be dropped and recreated in state.SequencesToRebuild, keyed by its target reference,
 * and AddModifyActions later reads that map, so the rebuild path depends on preparation having run
 * first. A marked sequence gets an alter group holding a drop followed by a rebuild, and
 * RebuildSequence is raised for it; every other modified sequence gets a single alter action.
 * Creates add a warning when the target version is below 12c and the source sequence uses KEEP or
 * SESSION.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.Scripters;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	[ActionGenerator(typeof(SequenceDifference))]
	internal sealed class SequenceActionGenerator : DatabaseObjectActionGenerator<ISequence, SequenceDifference>
	{
		/// <summary>
		/// Raised once for each sequence taking the drop-and-rebuild path, with the new group and
		/// the list node of its rebuild action.
		/// </summary>
		public event EventHandler<ObjectNotificationEventArgs<SequenceDifference>> RebuildSequence;

		public SequenceActionGenerator() :
			base(SequenceScripter.ScriptObject, false)
		{
		}

		protected override void PrepareActions(IEnumerable<SequenceDifference> differences, ActionState state)
		{
			// The input is materialized at most once, so the loop here and the base call both read
			// the same items.
			var differencesList = differences as ICollection<SequenceDifference> ?? differences.ToList();
			foreach (var difference in differencesList)
			{
				if (NeedToRebuildSequence(difference))
				{
					var to = Utils.GetTargetObjectReference(difference, state.ScriptInfo);
					state.SequencesToRebuild.Add(to, difference);
				}
			}
			base.PrepareActions(differencesList, state);
		}

		protected override void AddCreateActions(IEnumerable<SequenceDifference> differences, ActionState state)
		{
			// Listed once because the warning loop and CreateFirst both enumerate it.
			var differencesList = differences.ToList();
			// warn the user that the KEEP and SESSION settings are dropped
			// because older target versions don't support them
			if (state.ScriptInfo.TargetDatabaseVersion < DatabaseVersion.TwelveC)
			{
				foreach (var def in differencesList)
				{
					var source = def.ObjectInSource;
					if (source.Keep || source.Session)
					{
						state.ScriptInfo.Warnings.Add(Warnings.WarningType.SequenceUnsupported, def, source.Keep, source.Session);
					}
				}
			}
			CreateFirst(differencesList, state);
		}

		protected override void AddDropActions(IEnumerable<SequenceDifference> differences, ActionState state)
		{
			DropLast(differences, state);
		}

		protected override void AddModifyActions(IEnumerable<SequenceDifference> differences, ActionState state)
		{
			foreach (var d in differences)
			{
				var to = Utils.GetTargetObjectReference(d, state.ScriptInfo);
				// Membership here was decided in PrepareActions by NeedToRebuildSequence.
				if(state.SequencesToRebuild.ContainsKey(to))
				{
					var group = new ActionGroup(to, ActionGroupType.Alter);
					// The drop is added before the rebuild script so the old sequence is removed
					// first within the group.
					group.ActionsList.AddLast(new DropObjectAction<ISequence>(d, state.ScriptInfo));
					var lastNode = group.ActionsList.AddLast(
						new ModifyObjectAction<ISequence, SequenceDifference>(
						d,
						state.ScriptInfo,
						SequenceDifferenceScripter.ScriptRebuildObject,
						ActionType.ModifySequence));

					state.StartActions.Add(group);

					CallEventHandler(RebuildSequence, d, group, lastNode, state);
				}
				else
				{
					// Non-rebuild changes use an ordinary group with no object reference or group
					// type.
					var group = new ActionGroup();
					group.ActionsList.AddFirst(new ModifyObjectAction<ISequence, SequenceDifference>(
						d, state.ScriptInfo,
						SequenceDifferenceScripter.ScriptAlterObject, ActionType.ModifySequence));

					state.StartActions.Add(group);
				}
			}
		}

		/// <summary>
		/// Only differences with status Different qualify. A changed LAST_NUMBER or INCREMENT BY
		/// always forces a rebuild. A changed limit forces one only when it would exclude the
		/// target's current LastNumber; for example, source MaxValue 100 with target LastNumber 150
		/// gives 100 &lt; 150, so the sequence is rebuilt.
		/// </summary>
		private bool NeedToRebuildSequence(SequenceDifference d)
		{
			if(d.ComparisonStatus != ComparisonStatus.Different)
				return false;

			if (d.LastNumberDifferent || d.IncrementByDifferent)
				return true;
			if (d.MaxValueDifferent && (d.ObjectInSource.MaxValue < d.ObjectInTarget.LastNumber))
				return true;
			if (d.MinValueDifferent && (d.ObjectInSource.MinValue > d.ObjectInTarget.LastNumber))
				return true;

			return false;
		}
	}
}
