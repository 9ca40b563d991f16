using System;
using System.Collections.Generic;

namespace ZalriLio.Util
{
	/// <summary>Provides a standard, non-thread-safe implementation of an event handler registrar.</summary>
	public class EventHandlerSet
	{
		/// <summary>Assigns an event handler to the supplied event key; overrides <em>any</em> previously-assigned event handler.</summary>
		/// <param name="eventKey">The event key against which to install the event handler.</param>
		/// <param name="value">The event handler to supply.</param>
		public virtual Delegate this[object eventKey]
		{
			// An unknown key gives null rather than throwing, the same as Fire treats a key with
			// no listeners.
			get
			{
				if (!mListenerDictionary.ContainsKey(eventKey))
					return null;
				return mListenerDictionary[eventKey];
			}
			set
			{
				// This replaces the whole combined list for the key. Null is allowed and leaves
				// the key present with no listeners.
				mListenerDictionary[eventKey] = value;
			}
		}

		/// <summary>Registers a non-<c>null</c> event handler as a listener for the supplied event key.</summary>
		/// <param name="eventKey">The event key to register the listener against.</param>
		/// <param name="handler">The event handler to register.</param>
		/// <exception cref="ArgumentNullException"><paramref name="handler"/> is a <c>null</c> reference.</exception>
		public virtual void AddHandler(object eventKey, Delegate handler)
		{
			// Combine with a null first argument returns the handler itself, so the first
			// registration needs no special case. All handlers under one key must share a delegate
			// type, or Combine throws ArgumentException.
			if (handler == null)
			{
				throw new ArgumentNullException(
					"handler",
					"Cannot register a null reference as an event handler.");
			}

			// Force add: overwrite if entry already exists.
			mListenerDictionary[eventKey] = Delegate.Combine(
				mListenerDictionary.ContainsKey(eventKey)
					? mListenerDictionary[eventKey]
					: null, handler);
		}

		/// <summary>Unregisters a non-<c>null</c> event handler as a listener for the supplied event key.</summary>
		/// <param name="eventKey">The event key to unregister the listener against.</param>
		/// <param name="handler">The event handler to unregister.</param>
		/// <exception cref="ArgumentNullException"><paramref name="handler"/> is a <c>null</c> reference.</exception>
		public virtual void RemoveHandler(object eventKey, Delegate handler)
		{
			if (handler == null)
			{
				throw new ArgumentNullException(
					"handler",
					"Cannot unregister a null reference as an event handler.");
			}

			// An unknown key is ignored. Delegate.Remove drops the last matching registration;
			// removing the final one stores null but keeps the key.
			if (mListenerDictionary.ContainsKey(eventKey))
				mListenerDictionary[eventKey] = Delegate.Remove(mListenerDictionary[eventKey], handler);
		}

		/// <summary>Signals an event against the supplied event key.</summary>
		/// <param name="eventKey">The event key for the event being signaled.</param>
		/// <param name="sender">The event source.</param>
		/// <param name="args">Arguments describing the event.</param>
		public virtual void Fire(object eventKey, object sender, EventArgs args)
		{
			Delegate handler;
			// TryGetValue leaves handler null for an unknown key, and a key whose handlers were
			// all removed also holds null.
			mListenerDictionary.TryGetValue(eventKey, out handler);
			if (handler != null)
			{
				// DynamicInvoke calls the combined handlers in registration order and wraps a
				// handler's exception in TargetInvocationException. A throw stops the handlers
				// after it.
				handler.DynamicInvoke(new object[] {sender, args});
			}
		}

		internal IDictionary<object, Delegate> mListenerDictionary = new Dictionary<object, Delegate>();

		/// <summary>
		/// Converts a basic event handler registrar into one which is suitable for concurrent modification, and use, from multiple threads.
		/// </summary>
		/// <param name="source">The event handler registrar to use as the source.</param>
		/// <returns>A thread-safe event handler registrar.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="source"/>is a <c>null</c> reference.</exception>
		public static EventHandlerSet Synchronized(EventHandlerSet source)
		{
			// Each call wraps the source under a new lock, so two wrappers of one source do not
			// exclude each other. Calls made directly on the source bypass the lock.
			if (source == null) throw new ArgumentNullException("source");
			// Nothing to do if it's already synchronized.
			if (source is SynchronizedEventHandlerSetter) return source;

			return new SynchronizedEventHandlerSetter(source);
		}

		#region SynchronizedEventHandlerSetter

		/// <summary>
		/// Every member forwards to mSource while holding this wrapper's SyncRoot.
		/// </summary>
		private class SynchronizedEventHandlerSetter : EventHandlerSet
		{
			/// <summary>Assigns an event handler to the supplied event key; overrides <em>any</em> previously-assigned event handler.</summary>
			/// <param name="eventKey">The event key against which to install the event handler.</param>
			/// <param name="value">The event handler to supply.</param>
			public override Delegate this[object eventKey]
			{
				get
				{
					Delegate result;
					lock (SyncRoot)
					{
						result = mSource[eventKey];
					}
					return result;
				}
				set
				{
					lock (SyncRoot)
					{
						mSource[eventKey] = value;
					}
				}
			}

			/// <summary>Registers a non-<c>null</c> event handler as a listener for the supplied event key.</summary>
			/// <param name="eventKey">The event key to register the listener against.</param>
			/// <param name="handler">The event handler to register.</param>
			public override void AddHandler(object eventKey, Delegate handler)
			{
				lock (SyncRoot)
				{
					mSource.AddHandler(eventKey, handler);
				}
			}

			/// <summary>Unregisters a non-<c>null</c> event handler as a listener for the supplied event key.</summary>
			/// <param name="eventKey">The event key to unregister the listener against.</param>
			/// <param name="handler">The event handler to unregister.</param>
			public override void RemoveHandler(object eventKey, Delegate handler)
			{
				lock (SyncRoot)
				{
					mSource.RemoveHandler(eventKey, handler);
				}
			}

			/// <summary>Signals an event against the supplied event key.</summary>
			/// <param name="eventKey">The event key for the event being signaled.</param>
			/// <param name="sender">The event source.</param>
			/// <param name="args">Arguments describing the event.</param>
			public override void Fire(object eventKey, object sender, EventArgs args)
			{
				// Run each handler, step-by-step (since the list can change as each handler executes).
				Delegate[] invocationList = null;

				lock (SyncRoot)
				{
					var listeners = mSource[eventKey];
					if (listeners != null)
						invocationList = listeners.GetInvocationList();
				}

				// Handlers run outside the lock, so a handler can add or remove handlers without
				// deadlock. Handlers come from the snapshot, so one removed during Fire may still
				// be called this time.
				if (invocationList == null || invocationList.Length == 0)
					return;

				var arguments = new object[]{sender, args};
				foreach (var handler in invocationList)
				{
					// Each handler is invoked separately, but an exception still stops the
					// handlers after it.
					handler.DynamicInvoke(arguments);
				}
			}

			internal SynchronizedEventHandlerSetter(EventHandlerSet unsynchronized)
			{
				mSource = unsynchronized;
				// With this field null, any member not overridden here would throw
				// NullReferenceException, so every member must forward to mSource.
				mListenerDictionary = null; // Let's not keep any influence over the source!
			}

			private EventHandlerSet mSource;
			private readonly object SyncRoot = new object();
		}

		#endregion
	}
}
