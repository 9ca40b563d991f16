using System;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.Profiler.Collections
{
	/// <summary>
	/// <para>This is the abstract base class for all LRU cache functionality.</para>
	/// This class also implements <see cref="IDisposable"/> and, as such,
	/// it should be <see cref="IDisposable.Dispose">explicitly disposed</see> when
	/// the caller is finished with it.
	/// </summary>
	[Serializable]
	public abstract class AbstractLruCache : IDisposable
	{
		/// <summary>
		/// The cache owns its provider. Disposing the cache disposes the provider, so one provider
		/// shared between caches is ended for all of them.
		/// </summary>
		private LruCacheProvider m_Provider;
		private bool m_Disposed;

		/// <summary>
		/// The type of provider you use determines how many values will be held
		/// in-memory and how they will be stored when they move out of the stack. 
		/// </summary>
		public AbstractLruCache(LruCacheProvider provider)
		{
			// A null provider is accepted here and fails only on first use.
			m_Provider = provider;
		}

		/// <summary>
		/// The provider being used by this cache.
		/// </summary>
		protected LruCacheProvider Provider
		{
			get { return m_Provider; }
		}

		/// <summary>
		/// An optional value specifying the maximum number of objects that
		/// can be held in memory at any one time.
		/// </summary>
		/// <remarks>
		/// Note that this may have no effect if the provider does not consider
		/// this value as part of its implementation.
		/// </remarks>
		public int InMemoryEntryLimit
		{
			get
			{
				CheckNotDisposed();
				return m_Provider.InMemoryEntryLimit;
			}
			set
			{
				CheckNotDisposed();
				// The provider trims as soon as the limit is set, so lowering it spills entries
				// immediately.
				m_Provider.InMemoryEntryLimit = value;
			}
		}

		/// <summary>
		/// Determines whether adding an item to this list constitutes an access
		/// and should reset the list's current last-used (i.e. position 0) 
		/// item or whether it should be a pure insertion that won't alter the
		/// current last-used item.
		/// </summary>
		public bool AdditionCountsAsAccess
		{
			get
			{
				CheckNotDisposed();
				return m_Provider.AdditionCountsAsAccess;
			}
			set
			{
				CheckNotDisposed();
				m_Provider.AdditionCountsAsAccess = value;
			}
		}

		#region Implementation of IDisposable
		/// <summary>
		/// Checks if the object is disposed of and throws ObjectDisposedException if it is.
		/// </summary>
		protected void CheckNotDisposed()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException(GetType().ToString());
			}
		}

		/// <summary>
		/// Gets a value indicating whether or not the this object has been disposed of.
		/// </summary>
		protected bool IsDisposed
		{
			get
			{
				return m_Disposed;
			}
		}

		/// <summary>
		/// Releases the unmanaged resources and disposes of the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// Indicates whether or not the managed resources should be released.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			// The flag is set before the provider is disposed, so a second call returns at once.
			// Dispose(false), as called from a subclass finalizer such as LruCachingList's, leaves
			// the provider untouched.
			if (disposing && !IsDisposed)
			{
				m_Disposed = true;
				m_Provider.Dispose();
			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing,
		/// or resetting unmanaged resources.
		/// </summary>
        public void Dispose()
        {
			Dispose(true);
		}
		#endregion
	}
}
