/*
 * Gathers every event notification of a database, including those on its queues and services, into
 * one table keyed by fully qualified name. The database's own notifications go in first, then each
 * queue's, then each service's. A name already present is skipped, so the first entry seen wins.
 * Case sensitivity is fixed at construction by the table's comparer.
 */
using System;
using System.Collections;
using ZalriLio.DalbeBex.Engine;
using Queue = ZalriLio.DalbeBex.Engine.Queue;

namespace ZalriLio.DependencyViewer.Engine;

internal class EventNotificationManager : IEnumerable
{
	private readonly IDictionary notifications;

	private readonly bool isCaseSensitive;

	internal bool IsCaseSensitive => isCaseSensitive;

	/// <summary>
	/// Returns null for an unknown name.
	/// </summary>
	public EventNotification this[string name] => notifications[name] as EventNotification;

	public EventNotificationManager(Database database, bool caseSensitive)
	{
		isCaseSensitive = caseSensitive;
		notifications = (caseSensitive ? new Hashtable() : new Hashtable(StringComparer.InvariantCultureIgnoreCase));
		AddEventNotifications(database.EventNotifications);
		Queues queues = database.Queues;
		foreach (Queue queue in queues)
		{
			AddEventNotifications(queue.EventNotifications);
		}
		Services services = database.Services;
		foreach (Service service in services)
		{
			AddEventNotifications(service.EventNotifications);
		}
	}

	public IEnumerator GetEnumerator()
	{
		return notifications.Values.GetEnumerator();
	}

	public bool Contains(string name)
	{
		return notifications.Contains(name);
	}

	public bool Contains(EventNotification eventNotification)
	{
		// Matches by fully qualified name, so a different notification object with the same name
		// also counts as contained.
		return this.Contains(eventNotification.FullyQualifiedName);
	}

	public void RemoveByName(string name)
	{
		notifications.Remove(name);
	}

	private void AddEventNotifications(EventNotifications eventNotifications)
	{
		if (eventNotifications == null)
		{
			return;
		}
		foreach (EventNotification item in eventNotifications)
		{
			if (!notifications.Contains(item.FullyQualifiedName))
			{
				notifications.Add(item.FullyQualifiedName, item);
			}
		}
	}
}
