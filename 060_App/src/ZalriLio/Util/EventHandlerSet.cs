/*
 * Stores one multicast delegate per key object: AddHandler combines a new delegate into it,
 * RemoveHandler takes one out, and RaiseEvent invokes it late-bound with sender and event
 * arguments. Synchronized wraps a set so that each call locks on the wrapper instance.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace ZalriLio.Util
{
	public class EventHandlerSet
	{
		private class SynchronizedEventHandlerSet : EventHandlerSet
		{
			private readonly EventHandlerSet inner;

			public override Delegate this[object key]
			{
				[MethodImpl(MethodImplOptions.Synchronized)]
				get
				{
					return inner[key];
				}
				[MethodImpl(MethodImplOptions.Synchronized)]
				set
				{
					inner[key] = value;
				}
			}

			internal SynchronizedEventHandlerSet(EventHandlerSet unsynchronized)
			{
				inner = unsynchronized;
				// The wrapper's own table is dropped and every access goes through the overrides
				// to inner, so code holding the inner set directly bypasses the lock.
				base.handlers = null;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			public override void AddHandler(object key, Delegate value)
			{
				inner.AddHandler(key, value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			public override void RemoveHandler(object key, Delegate value)
			{
				inner.RemoveHandler(key, value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			public override void RaiseEvent(object key, object sender, EventArgs e)
			{
				inner.RaiseEvent(key, sender, e);
			}
		}

		internal IDictionary handlers = new Hashtable();

		public virtual Delegate this[object key]
		{
			get
			{
				return handlers[key] as Delegate;
			}
			set
			{
				handlers[key] = value;
			}
		}

		public static EventHandlerSet Synchronized(EventHandlerSet source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (source is SynchronizedEventHandlerSet)
			{
				return source;
			}
			return new SynchronizedEventHandlerSet(source);
		}

		public virtual void AddHandler(object key, Delegate value)
		{
			handlers[key] = Delegate.Combine(handlers[key] as Delegate, value);
		}

		public virtual void RemoveHandler(object key, Delegate value)
		{
			// Removing the last handler leaves null under the key, which the indexer and
			// RaiseEvent treat as having no handlers.
			handlers[key] = Delegate.Remove(handlers[key] as Delegate, value);
		}

		public virtual void RaiseEvent(object key, object sender, EventArgs e)
		{
			Delegate @delegate = handlers[key] as Delegate;
			if (@delegate != null)
			{
				try
				{
					@delegate.DynamicInvoke(sender, e);
				}
				catch (global::System.Reflection.TargetInvocationException ex)
				{
					// Handler exceptions arrive wrapped in TargetInvocationException from
					// DynamicInvoke; rethrowing the inner one gives callers the handler's own
					// exception type.
					throw ex.InnerException;
				}
			}
		}
	}
}
