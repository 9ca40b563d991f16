/*
 * Keeps one process-wide cache that maps each LiveDatabaseSource to a reference-counted
 * DalbeBexDatabaseWrapper. GetDatabase looks up or creates the wrapper under syncRoot and adds a
 * reference to it. Before it creates a new wrapper, it evicts unreferenced wrappers, least
 * recently touched first, so that at most five unreferenced ones stay. The same handler is
 * attached to domain unload and process exit, and it disposes every wrapper and marks the cache
 * disposed. After that, every call throws ObjectDisposedException.
 */
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Util;
using System;
using System.Collections;

namespace Dependencies
{
	internal sealed class DalbeBexDatabaseCache : IDisposable
	{
		/// <summary>
		/// Built during type initialisation, so the unload and exit handlers are attached before
		/// GetInstance can return the cache.
		/// </summary>
		private static readonly DalbeBexDatabaseCache instance = new DalbeBexDatabaseCache();

		private System.Collections.IDictionary wrappers;

		private bool disposed;

		private readonly object syncRoot = new object();

		private DalbeBexDatabaseCache()
		{
			this.wrappers = new Hashtable();
			// Both events can fire, so Dispose may run twice; the second pass finds wrappers null
			// and only sets the flag again.
			EventHandler value = new EventHandler(this.OnDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += value;
			AppDomain.CurrentDomain.ProcessExit += value;
		}
        public void Dispose()
		{
			this.Dispose(true);
		}

		internal static DalbeBexDatabaseCache GetInstance()
		{
			return DalbeBexDatabaseCache.instance;
		}

		[DoNotCaptureVariables]
		internal DalbeBexDatabaseWrapper GetDatabase(LiveDatabaseSource liveDatabaseSource)
		{
			// Checking before the lock fails fast. The check is repeated inside the lock because
			// another thread may dispose the cache between the two checks.
			this.ThrowIfDisposed();
			object obj = this.syncRoot;
			DalbeBexDatabaseWrapper result;
			lock (obj)
			{
				this.ThrowIfDisposed();
				// The Hashtable indexer returns null for a missing key. A match depends on
				// LiveDatabaseSource's Equals and GetHashCode.
				DalbeBexDatabaseWrapper dalbeBexDatabaseWrapper = this.wrappers[liveDatabaseSource] as DalbeBexDatabaseWrapper;
				if (dalbeBexDatabaseWrapper == null)
				{
					// Eviction runs only when a wrapper is about to be added, so the table can
					// only grow past the unreferenced limit between misses.
					this.RemoveUnusedDatabases();
					dalbeBexDatabaseWrapper = new DalbeBexDatabaseWrapper(liveDatabaseSource);
					this.wrappers.Add(liveDatabaseSource, dalbeBexDatabaseWrapper);
				}
				// This runs for both new and found wrappers, so a freshly created wrapper leaves
				// here with a count of 1.
				dalbeBexDatabaseWrapper.AddReference();
				result = dalbeBexDatabaseWrapper;
			}
			return result;
		}

		private void ThrowIfDisposed()
		{
			if (this.disposed)
			{
				throw new ObjectDisposedException("DalbeBexDatabaseCache");
			}
		}

		/// <summary>
		/// This is called from inside GetDatabase's lock; taking syncRoot again is allowed because
		/// Monitor locks are reentrant.
		/// </summary>
		private void RemoveUnusedDatabases()
		{
			this.ThrowIfDisposed();
			object obj = this.syncRoot;
			lock (obj)
			{
				ArrayList arrayList = new ArrayList();
				foreach (DalbeBexDatabaseWrapper dalbeBexDatabaseWrapper in this.wrappers.Values)
				{
					if (dalbeBexDatabaseWrapper.ReferenceCount <= 0)
					{
						arrayList.Add(dalbeBexDatabaseWrapper);
					}
				}
				// Sort uses the wrapper's CompareTo on LastAccessTime, so the list is ordered
				// oldest first. With 7 unreferenced wrappers, the loop removes the 2 oldest and
				// keeps 5.
				arrayList.Sort();
				while (arrayList.Count > 5)
				{
					DalbeBexDatabaseWrapper dalbeBexDatabaseWrapper2 = arrayList[0] as DalbeBexDatabaseWrapper;
					arrayList.RemoveAt(0);
					// The entry leaves the table before the wrapper is disposed, so no lookup can
					// hand out a disposed wrapper.
					this.wrappers.Remove(dalbeBexDatabaseWrapper2.LiveDatabaseSource);
					dalbeBexDatabaseWrapper2.Dispose();
				}
			}
		}
		private void OnDomainUnload(object sender, EventArgs e)
		{
			this.Dispose();
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				object obj = this.syncRoot;
				lock (obj)
				{
					if (this.wrappers != null)
					{
						foreach (DictionaryEntry dictionaryEntry in this.wrappers)
						{
							((DalbeBexDatabaseWrapper)dictionaryEntry.Value).Dispose();
						}
					}
					// Clearing wrappers and setting the flag under the lock mark the cache as
					// finished; later calls fail in ThrowIfDisposed.
					this.wrappers = null;
					this.disposed = true;
				}
			}
		}
	}
}
