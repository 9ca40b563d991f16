using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using Action = ZalriLio.Oracle.SchemaCompare.Actions.Actions.Action;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
	/// <summary>
	/// Tells the other action generators about an object (for example a table to be rebuilt), with
	/// the action group and list node of the action raised for it when there is one.
	/// </summary>
	internal sealed class ObjectNotificationEventArgs<T> : EventArgs
	{
		public ObjectNotificationEventArgs(T notificationObject, ActionGroup actionGroup, LinkedListNode<Action> node, ActionState actionState)
		{
			NotificationObject = notificationObject;
			ActionGroup = actionGroup;
			Node = node;
			ActionState = actionState;
		}

		public ObjectNotificationEventArgs(T notificationObject, ActionState actionState)
			: this(notificationObject, null, null, actionState)
		{
		}

		public T NotificationObject { get; }

		public ActionGroup ActionGroup { get; }

		public LinkedListNode<Action> Node { get; }

		public ActionState ActionState { get; }
	}
}
