/*
 * Stores one multicast delegate per event key and invokes it by reflection through Fire.
 * Synchronized wraps an instance in a private subclass whose overrides forward each call to the
 * wrapped set under one lock.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Util
{
	public class EventHandlerSet
	{
		internal IDictionary<object, Delegate> handlers = new Dictionary<object, Delegate>();

		/// <summary>
		/// Reading an unknown key returns null rather than throwing. Setting a key replaces its
		/// whole chain.
		/// </summary>
		public virtual Delegate this[object eventKey]
		{
			get
			{
				if (!handlers.ContainsKey(eventKey))
					return null;

				return handlers[eventKey];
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

			// Delegate.Combine with a null first argument returns the handler itself, so the first
			// handler starts the chain. Delegates of different types under one key make Combine
			// throw.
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
				// When the last handler is removed, Delegate.Remove returns null and the key keeps
				// a null value, which Fire treats as no handlers.
				handlers[eventKey] = Delegate.Remove(handlers[eventKey], handler);
			}
		}

		public virtual void Fire(object eventKey, object sender, EventArgs args)
		{
			Delegate handler;
			handlers.TryGetValue(eventKey, out handler);
			if (handler != null)
				handler.DynamicInvoke(sender, args);
		}

		public static EventHandlerSet Synchronized(EventHandlerSet source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (source is synchroImpl)
			{
				return source;
			}
			return new synchroImpl(source);
		}

		private class synchroImpl : EventHandlerSet
		{
			private readonly object instanceSynchLock = new object();
			private EventHandlerSet unsynchronized;

			internal synchroImpl(EventHandlerSet unsynchronized)
			{
				this.unsynchronized = unsynchronized;
				this.handlers = null;
			}

			public override Delegate this[object eventKey]
			{
				get
				{
					lock (instanceSynchLock) 
					{
						return unsynchronized[eventKey];
					}
				}
				set
				{
					lock (instanceSynchLock) 
					{
						unsynchronized[eventKey] = value;
					}
				}
			}

			public override void AddHandler(object eventKey, Delegate handler)
			{
				lock (instanceSynchLock)
				{
					unsynchronized.AddHandler(eventKey, handler);
				}
			}

			public override void RemoveHandler(object eventKey, Delegate handler)
			{
				lock (instanceSynchLock)
				{
					unsynchronized.RemoveHandler(eventKey, handler);
				}
			}

			/// <summary>
			/// Copies the invocation list under the lock and invokes it after releasing the lock,
			/// so handlers run unlocked and changes they make to the set apply from the next Fire.
			/// A throwing handler stops the handlers after it, and DynamicInvoke wraps the error.
			/// </summary>
			public override void Fire(object eventKey, object sender, EventArgs args)
			{
				Delegate[] handlers = null;
				lock (instanceSynchLock)
				{
					Delegate handler = unsynchronized[eventKey];
					if (handler != null) 
						handlers = handler.GetInvocationList();
				}

				if (handlers != null && handlers.Length > 0)
				{
					object[] arguments = new object[2] { sender, args };

					foreach (Delegate d in handlers)
					{
						d.DynamicInvoke(arguments);
					}
				}
			}
		}
	}
}
