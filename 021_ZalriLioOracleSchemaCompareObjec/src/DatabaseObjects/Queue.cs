/*
 * Queue object holding its settings, its queue table and a set of subscribers. The subscriber set
 * stays writable while the queue is being filled in; MakeReadOnly then replaces it with a
 * read-only wrapper, so subscribers must be added before that call. ParseQueueType maps the
 * database's queue type string to QueueType, and Subscriber is an immutable record of one
 * subscriber.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class Queue : SchemaObject, IQueue
	{
		/// <summary>
		/// Starts as a writable set so subscribers can be added, and is replaced by MakeReadOnly.
		/// </summary>
		private ISet<Subscriber> m_Subscribers = new Set<Subscriber>();

		internal Queue(string schema, string name, ILiveDatabase database)
			: base(schema, name, database)
		{
			
		}

		public QueueType QueueType { get; internal set; }

		public IQueueTable QueueTable { get; internal set; }

		public bool EnqueueEnabled { get; internal set; }

		public bool DequeueEnabled { get; internal set; }

		public int MaxRetries { get; internal set; }

		public int RetryDelay { get; internal set; }

		public decimal? Retention { get; internal set; }

		public string Comment { get; internal set; }		

		public ISet<Subscriber> Subscribers {
			get { return m_Subscribers; }
			private set { m_Subscribers = value; }
		}

		internal void MakeReadOnly()
		{
			// From this point the Subscribers property returns the read-only wrapper around the
			// current set rather than the set itself.
			Subscribers = new ReadOnlySetWrapper<Subscriber>(Subscribers);
		}

		internal static QueueType ParseQueueType(string val)
		{
			switch (val)
			{
				case "NORMAL_QUEUE":
					return QueueType.Normal;
				case "EXCEPTION_QUEUE":
					return QueueType.Exception;
				case "NON_PERSISTENT_QUEUE":
					return QueueType.NonPersistent;
				// The match is exact and case-sensitive, so "normal_queue", an unknown string and
				// null all fall through to Normal.
				default:
					return QueueType.Normal;
			}
		}
		/// <summary>
		/// Immutable: every field is readonly and assigned once in the constructor.
		/// </summary>
		internal sealed class Subscriber
		{
			private readonly string m_Name;
			private readonly string m_Address;
			private readonly int m_Protocol;
			private readonly string m_Transformation;
			private readonly DeliveryMode m_DeliveryMode;
			private readonly bool m_QueueToQueue;
			internal Subscriber(string name, string address, int protocol, string transformation, DeliveryMode deliveryMode, bool q2q)
			{
				m_Name = name;
				m_Address = address;
				m_Protocol = protocol;
				m_Transformation = transformation;
				m_DeliveryMode = deliveryMode;
				m_QueueToQueue = q2q;
			}

			public string Name
			{
				get { return m_Name; }
			}

			public string Address
			{
				get { return m_Address; }
			}

			public int Protocol
			{
				get { return m_Protocol; }
			}

			public string Transformation
			{
				get { return m_Transformation; }
			}

			public DeliveryMode DeliveryMode
			{
				get { return m_DeliveryMode; }
			}

			public bool QueueToQueue
			{
				get { return m_QueueToQueue; }
			}
		}

		/// <summary>
		/// Flags enum: PersistentOrBuffered is Persistent | Buffered = 3, so either bit can be
		/// tested on its own.
		/// </summary>
		[System.Flags]
		public enum DeliveryMode
		{
			Unknown = 0,
			Persistent = 1,
			Buffered = 2,
			PersistentOrBuffered = Persistent | Buffered
		}
	}
}
