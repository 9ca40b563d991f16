/*
 * Wraps disposal so that failures are logged instead of thrown. It also offers a no-op disposable,
 * one that runs an action at most once, and a reflection helper that sets an object's
 * reference-type instance fields to null.
 */
using System;
using System.Reflection;
using log4net;

namespace ZalriLio.Util
{
	/// <summary>
	/// This static class provides a couple of useful utility wrappers around the Dispose pattern.
	/// </summary>
	public static class DisposeUtils
	{
		private static readonly ILog log = LogManager.GetLogger(typeof (DisposeUtils).FullName);

		private class EmptyDispsableClass : IDisposable
		{
			public void Dispose()
			{ }
		}

		public static readonly IDisposable EmptyDisposable = new EmptyDispsableClass();

		/// <summary>
		/// Sets the caller's variable to null after disposing, so a second call does nothing;
		/// LazyList uses it for its enumerator.
		/// </summary>
		public static void Dispose<T>(ref T obj)
			where T : class, IDisposable
		{
			if (obj != null)
			{
				Dispose(obj);
				obj = null;
			}
		}

		/// <summary>
		/// An exception from Dispose is logged with the object's type name and not rethrown.
		/// </summary>
		public static void Dispose<T>(T obj) where T : class, IDisposable
		{
			if (obj != null)
			{
				try
				{
					obj.Dispose();
				}
				catch (Exception ex)
				{
					log.Error(string.Format("Exception while disposing of a {0}", obj.GetType().FullName), ex);
				}
			}
		}

		public static IDisposable ActionDisposable(Action action)
		{
			return new ActionDisposableClass(action);
		}

		public static void GutObject(object obj)
		{
			if (obj == null)
				return;

			// Value-type fields are left as they are; each reference-type field returned here is
			// set to null.
			FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			foreach (FieldInfo field in fields)
				if (!field.FieldType.IsValueType)
					field.SetValue(obj, null);
		}

		private class ActionDisposableClass : IDisposable
		{
			private readonly object locker = new object();
			private readonly Action action;
			private bool wasDisposed;

			public Action Action
			{
				get { return action; }
			}

			public ActionDisposableClass(Action action)
			{
				this.action = action;
			}

			/// <summary>
			/// The flag is set under the lock and the action runs outside it, so repeated or
			/// concurrent calls run the action only once.
			/// </summary>
			public void Dispose()
			{
				lock (locker)
				{
					if (wasDisposed)
						return;
					wasDisposed = true;
				}

				if (action != null)
					action();
			}
		}
	}
}
