/*
 * Bridges the untyped IActionGenerator interface to generators that each work on one difference
 * type T. Each explicit interface method casts its differences to T and forwards them to a
 * protected hook. Only AddActions must be overridden; Initialize, FindSyncIssues and
 * PrepareActions do nothing unless a subclass overrides them. Subclasses raise notifications
 * through CallEventHandler, which passes the generator itself as the sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using Action = ZalriLio.Oracle.SchemaCompare.Actions.Actions.Action;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	internal abstract class ActionGenerator<T> : IActionGenerator where T : IDifference
	{
		protected abstract void AddActions(IEnumerable<T> differences, ActionState state);

		protected virtual void Initialize(ActionGeneratorFactory factory)
		{
		}

		protected virtual void FindSyncIssues(IEnumerable<T> differences, FindSyncIssuesState state)
		{
		}

		protected virtual void PrepareActions(IEnumerable<T> differences, ActionState state)
		{
		}

		/// <summary>
		/// Does nothing when no handler is subscribed. This overload also carries the action group
		/// and the list node of the action the event is about.
		/// </summary>
		protected void CallEventHandler<TEv>(EventHandler<ObjectNotificationEventArgs<TEv>> handler, TEv obj, ActionGroup actionGroup, LinkedListNode<Action> node, ActionState state)
		{
			if (handler != null)
			{
				handler(this, new ObjectNotificationEventArgs<TEv>(obj, actionGroup, node, state));
			}
		}

		/// <summary>
		/// Same as the overload above, but without an action group or node, for events not tied to
		/// one action.
		/// </summary>
		protected void CallEventHandler<TEv>(EventHandler<ObjectNotificationEventArgs<TEv>> handler, TEv obj, ActionState state)
		{
			if (handler != null)
			{
				handler(this, new ObjectNotificationEventArgs<TEv>(obj, state));
			}
		}

		void IActionGenerator.Initialize(ActionGeneratorFactory factory, SyncActions actions)
		{
			// Cancellation is checked only after the subclass setup returns, not while it runs.
			this.Initialize(factory);
			actions.CheckCancel();
		}

		void IActionGenerator.FindSyncIssues(IEnumerable<IDifference> differences, FindSyncIssuesState state)
		{
			// Cast<T> is lazy: a difference that is not a T throws InvalidCastException only when
			// the hook enumerates it, and never if the hook does not enumerate it.
			this.FindSyncIssues(differences.Cast<T>(), state);
		}

		void IActionGenerator.PrepareActions(IEnumerable<IDifference> differences, ActionState state)
		{
			this.PrepareActions(differences.Cast<T>(), state);
		}

		void IActionGenerator.AddActions(IEnumerable<IDifference> differences, ActionState state)
		{
			this.AddActions(differences.Cast<T>(), state);
		}
	}
}
