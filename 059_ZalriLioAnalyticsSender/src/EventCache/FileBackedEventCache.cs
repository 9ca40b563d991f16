/*
 * Queues serialized events in memory and hands them to an IEventCacheWriter on a single
 * long-running background task, so Write callers never wait on disk. A shared sentinel message
 * doubles as a flush request: when the worker reaches it, it rotates the cache file and signals an
 * AutoResetEvent that Flush waits on. Flush depends on the worker that Start launches, so before
 * Start, Flush() with no timeout never returns. Cancelling the token ends the worker and makes
 * pending Flush calls return false.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.Analytics.Sender.EventCache.CacheFiles;
using ZalriLio.Analytics.Sender.Util;

namespace ZalriLio.Analytics.Sender.EventCache
{
	public class FileBackedEventCache : IEventCache, IFlushable
	{
		public class Message
		{
			public string Json { get; private set; }

			private Message()
			{
			}

			public Message(string json)
			{
				Json = json;
			}

			public static readonly Message Empty = new Message();
		}

		private readonly IEventCacheWriter m_EventCacheWriter;
		private CancellationToken m_CancellationToken;
		private readonly BlockingCollection<Message> m_Messages = new BlockingCollection<Message>();
		/// <summary>
		/// The sentinel is compared by reference, so it never matches a real event, even one whose
		/// JSON is null.
		/// </summary>
		private static readonly Message s_FlushToken = Message.Empty;
		private readonly object m_FlushEventLock = new object();
		private readonly EventWaitHandle m_FlushEvent = new AutoResetEvent(false);

		public FileBackedEventCache(IEventCacheWriter eventCacheWriter)
		{
			m_EventCacheWriter = eventCacheWriter;
		}

		/// <summary>
		/// Begins background processing.
		/// </summary>
		/// <param name="cancellationToken">A cancellation token which will stop the background processing.</param>
		public void Start(CancellationToken cancellationToken)
		{
			m_CancellationToken = cancellationToken;
			// LongRunning asks for a dedicated thread, since the worker blocks in Take for its
			// whole life.
			Task.Factory.StartNew(Worker, TaskCreationOptions.LongRunning);
		}

		public void Write(string eventJson)
		{
			try
			{
				// Once the token is cancelled, Add throws and the event is dropped without notice.
				m_Messages.Add(new Message(eventJson), m_CancellationToken);
			}
			catch(OperationCanceledException)
			{
			}
		}

		private void Worker()
		{
			while(!m_CancellationToken.IsCancellationRequested)
			{
				try
				{
					Message message = m_Messages.Take(m_CancellationToken);
					// Messages are handled in queue order, so the rotation happens only after
					// every event queued before that Flush call has reached the writer.
					if(message == s_FlushToken)
					{
						m_EventCacheWriter.RotateFile();
						lock(m_FlushEventLock)
						{
							m_FlushEvent.Set();
						}
						continue;
					}

					m_EventCacheWriter.Write(message.Json);
				}
				catch(OperationCanceledException)
				{
					break;
				}
			}
		}

		public void Flush()
		{
			Flush(-1);
		}

		public bool Flush(TimeSpan timeout)
		{
			// TotalMilliseconds is cast to int, so 2.5 s becomes 2500 ms and any fraction of a
			// millisecond is dropped.
			return Flush((int) timeout.TotalMilliseconds);
		}

		private bool Flush(int timeout)
		{
			// Reset and Add run under the same lock the worker holds while it calls Set, so a Set
			// cannot land between clearing the event and queuing the token.
			lock(m_FlushEventLock)
			{
				m_FlushEvent.Reset();
				m_Messages.Add(s_FlushToken);
			}
			// WaitAny returns 0 for the flush event, 1 for cancellation and WaitTimeout on expiry,
			// and only 0 counts as success. A timeout of -1 waits indefinitely.
			return WaitHandle.WaitAny(new WaitHandle[] { m_FlushEvent, m_CancellationToken.WaitHandle }, timeout) == 0;
		}
	}
}
