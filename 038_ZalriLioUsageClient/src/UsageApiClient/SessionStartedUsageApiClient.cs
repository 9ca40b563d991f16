/*
 * Makes a session.started event the first thing sent to the wrapped client. The constructor takes
 * the start time at once, then a background thread builds the event, calling getPayloadData there.
 * Under the lock, the thread puts this event ahead of everything queued so far, posts them
 * together and nulls the queue. From then on, PostEvents forwards directly, and callers arriving
 * during the initial send wait on the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ZalriLio.Usage.Client.UsageApiClient
{
	internal sealed class SessionStartedUsageApiClient : IUsageApiClient
	{
		private readonly IUsageApiClient m_UnderlyingClient;

		private readonly Thread m_Thread;

		private readonly object m_QueuedUsageEventsMutex = new object();

		private List<UsageEvent> m_QueuedUsageEvents = new List<UsageEvent>();

		public SessionStartedUsageApiClient(Func<object> getPayloadData, Func<DateTime> getUtcNow, IUsageApiClient underlyingClient)
		{
			if (getPayloadData == null)
			{
				throw new ArgumentNullException("getPayloadData");
			}
			if (getUtcNow == null)
			{
				throw new ArgumentNullException("getUtcNow");
			}
			m_UnderlyingClient = (underlyingClient ?? throw new ArgumentNullException("underlyingClient"));
			DateTime sessionStartedTimeUtc = getUtcNow();
			m_Thread = new Thread(delegate ()
			{
				UsageEvent item = new UsageEvent("session.started", sessionStartedTimeUtc, new Dictionary<string, string>(), getPayloadData());
				lock (m_QueuedUsageEventsMutex)
				{
					m_QueuedUsageEvents.Insert(0, item);
					underlyingClient.PostEvents(m_QueuedUsageEvents);
					// A null queue, checked under the same lock in PostEvents, signals that the
					// initial send is done.
					m_QueuedUsageEvents = null;
				}
			});
			m_Thread.Name = "SessionStartedUsageApiClient";
			m_Thread.Start();
		}

		public void PostEvents(IEnumerable<UsageEvent> usageEvents)
		{
			if (usageEvents == null)
			{
				throw new ArgumentNullException("usageEvents");
			}
			lock (m_QueuedUsageEventsMutex)
			{
				if (m_QueuedUsageEvents == null)
				{
					m_UnderlyingClient.PostEvents(usageEvents);
				}
				else
				{
					// Caller events are copied into the queue now and go out behind
					// session.started.
					m_QueuedUsageEvents.AddRange(usageEvents);
				}
			}
		}

		public bool WaitForAllEventsToBeSent(TimeSpan timeout)
		{
			// Join has no time limit, so the timeout only bounds the wrapped client's wait.
			m_Thread.Join();
			return m_UnderlyingClient.WaitForAllEventsToBeSent(timeout);
		}

		public void Dispose()
		{
			m_UnderlyingClient.Dispose();
		}
	}
}
