/*
 * Keeps event handlers in a dictionary keyed by an arbitrary event-key object. Several handlers
 * for one key are combined into one multicast delegate, which is invoked through DynamicInvoke.
 * Synchronized wraps a set so that each access takes a lock and handlers run outside it.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Profiler.Util
{
	/// <summary>
	/// Sets up a list of <see cref="EventHandler"/>s to use. 
	/// </summary>
	public class EventHandlerSet
	{
		internal IDictionary<object, Delegate> handlers = new Dictionary<object, Delegate>();

		#region Public Methods

		public virtual Delegate this[object eventKey]
		{
			get
			{
				if (handlers.ContainsKey(eventKey))
				{
					return handlers[eventKey];
				}
				else
				{
					return null; // null because of various constraints as to being able to store specific Delegate type fields.
				}
			}
			set
			{
				handlers[eventKey] = value;
			}
		}

		public virtual void AddHandler(object eventKey, Delegate handler)
		{
			if (handler == null)
			{
				throw new ArgumentNullException("handler", "Cannot register a null reference as an event handler.");
			}
			// Delegate.Combine with null returns the handler itself, so the first handler for a
			// key needs no special case.
			handlers[eventKey] = Delegate.Combine(handlers.ContainsKey(eventKey) ? handlers[eventKey] : null, handler);
		}

		public virtual void RemoveHandler(object eventKey, Delegate handler)
		{
			if (handler == null)
			{
				throw new ArgumentNullException("handler", "Cannot unregister a null reference as an event handler.");
			}
			if (handlers.ContainsKey(eventKey))
			{
				// Removing the last handler leaves the key mapped to null, which Fire skips and
				// the indexer returns as no handler.
				handlers[eventKey] = Delegate.Remove(handlers[eventKey], handler);				
			}
		}

		public virtual void Fire(object eventKey, object sender, EventArgs args)
		{
			Delegate eventHandler;
			handlers.TryGetValue(eventKey, out eventHandler);
			if (eventHandler != null)
			{
				// DynamicInvoke goes through reflection, so a handler's exception surfaces wrapped
				// in TargetInvocationException and stops any later handlers in the list.
				eventHandler.DynamicInvoke(new object[]{sender, args});
			}
		}

		public static EventHandlerSet Synchronized(EventHandlerSet source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");				
			}
			else if (source is SynchronizedEventHandlerSet)
			{
				// An already synchronized set is returned as is rather than wrapped twice.
				return source;
			}
			return new SynchronizedEventHandlerSet(source);
		}
		#endregion


		class SynchronizedEventHandlerSet : EventHandlerSet
		{
			EventHandlerSet m_UnSynchronized;
			readonly object m_SyncRoot = new object();

			internal SynchronizedEventHandlerSet(EventHandlerSet unsynchronized)
			{
				m_UnSynchronized = unsynchronized;
				// The wrapper's own dictionary is dropped, and all state lives in the wrapped set.
				handlers = null;
			}

			public override Delegate this[object eventKey]
			{
				get
				{
					lock (m_SyncRoot)
					{
						return m_UnSynchronized[eventKey];
					}
				}
				set
				{
					lock (m_SyncRoot)
					{
						m_UnSynchronized[eventKey] = value;
					}
				}
			}

			public override void AddHandler(object eventKey, Delegate handler)
			{
				lock (m_SyncRoot)
				{
					m_UnSynchronized.AddHandler(eventKey, handler);
				}
			}

			public override void RemoveHandler(object eventKey, Delegate handler)
			{
				lock (m_SyncRoot)
				{
					m_UnSynchronized.RemoveHandler(eventKey, handler);
				}
			}

			public override void Fire(object eventKey, object sender, EventArgs args)
			{
				Delegate[] copyOfInvocationList = null;
				lock (m_SyncRoot)
				{
					Delegate d = m_UnSynchronized[eventKey];

					if (d != null)
					{
						// The invocation list is copied under the lock and invoked after the lock
						// is released. No handler runs while the lock is held, and handlers added
						// or removed during firing don't change this call's list.
						copyOfInvocationList = d.GetInvocationList();
					}
				}
				if ((copyOfInvocationList == null) || (copyOfInvocationList.Length == 0))
				{
					return;
				}
				object[] fireArgs = new object[] { sender, args };
				foreach (Delegate invocation in copyOfInvocationList)
				{
					invocation.DynamicInvoke(fireArgs);
				}
			}

		}
	}
}
