/*
 * Keeps a thread-safe, name-keyed and sorted collection of databases that raises events when
 * databases are added, removed or cleared, and supplies a per-database store that hands out
 * placeholder objects for names it cannot resolve. The collection holds a list for ordered and
 * indexed access and a case-insensitive hashtable for name lookup, and changes both under one
 * lock. Events are raised through a shared handler set, with one key object per event. The store
 * looks up names under its own lock and creates an unresolved reference the first time a name is
 * asked for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using Dependencies;
using ZalriLio.DependencyViewer.Engine;

namespace Dependencies
{
	/// <summary>
	/// The list and the hashtable must always hold the same names, so every change to one is made
	/// to the other inside a lock on SyncRoot.
	/// </summary>
	public class DatabaseCollection : ICollection<IDatabase>, IEnumerable<IDatabase>, IEnumerable
	{
		private const string AlreadyExistsResourceKey = "ERR_ALREADYEXISTS";

		private readonly static ResourceManager resources;

		/// <summary>
		/// Keys compare with InvariantCultureIgnoreCase, so "Sales" and "SALES" count as the same
		/// database.
		/// </summary>
		private readonly IDictionary databasesByName;

		private readonly List<IDatabase> databases;

		/// <summary>
		/// Each event key is a distinct object whose only role is to be the identity under which
		/// eventHandlers files that event's handlers.
		/// </summary>
		private readonly static object DatabaseAddedKey;

		private readonly static object DatabaseRemovedKey;

		private readonly static object ClearedKey;

		private readonly ZalriLio.Util.EventHandlerSet eventHandlers;

		private readonly object syncRoot;

		public IDatabase this[int index]
		{
			get
			{
				IDatabase databaseByOrdinal;
				lock (this.SyncRoot)
				{
					databaseByOrdinal = this.databases[index];
				}
				return databaseByOrdinal;
			}
		}

		/// <summary>
		/// Gives null, not an exception, when no database has that name, because the Hashtable
		/// indexer yields null for a missing key.
		/// </summary>
		public IDatabase this[string name]
		{
			get
			{
				if (name == null)
				{
					throw new ArgumentNullException("name");
				}
				IDatabase item;
				lock (this.SyncRoot)
				{
					item = this.databasesByName[name] as IDatabase;
				}
				return item;
			}
		}

		public int Count
		{
			get
			{
				int count;
				lock (this.SyncRoot)
				{
					count = this.databases.Count;
				}
				return count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public object SyncRoot
		{
			get
			{
				return this.syncRoot;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return true;
			}
		}

		internal DatabaseCollection()
		{
			this.eventHandlers = ZalriLio.Util.EventHandlerSet.Synchronized(new ZalriLio.Util.EventHandlerSet());
			this.syncRoot = new object();
			this.databases = new List<IDatabase>();
			this.databasesByName = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		}

		static DatabaseCollection()
		{
			DatabaseCollection.resources = ResourceManagerFactory.CreateResourceManager(typeof(DatabaseCollection));
			DatabaseCollection.DatabaseAddedKey = new object();
			DatabaseCollection.DatabaseRemovedKey = new object();
			DatabaseCollection.ClearedKey = new object();
		}

		/// <summary>
		/// Duplicates are detected by name alone: adding a different database object named "sales"
		/// when "Sales" is present throws DatabaseAlreadyExistsException, with the name formatted
		/// into the resource message.
		/// </summary>
		public void Add(IDatabase item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			lock (this.SyncRoot)
			{
				if (this.Contains(item))
				{
					throw new DatabaseAlreadyExistsException(string.Format(DatabaseCollection.resources.GetString("ERR_ALREADYEXISTS"), item.Name), item);
				}
				this.databases.Add(item);
				this.databasesByName.Add(item.Name, item);
				// Sorting after every add can shift positions, so an index read before an Add may
				// point to another database afterwards.
				this.databases.Sort();
			}
			// The event is raised after the lock is released, so handlers run without holding
			// SyncRoot.
			this.OnDatabaseAdded(item);
		}

		public void CopyTo(IDatabase[] array, int arrayIndex)
		{
			lock (this.SyncRoot)
			{
				this.databases.CopyTo(array, arrayIndex);
			}
		}

		/// <summary>
		/// Compares names only, not object identity.
		/// </summary>
		public bool Contains(IDatabase item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			return this.Contains(item.Name);
		}

		public bool Contains(string databaseName)
		{
			if (databaseName == null)
			{
				throw new ArgumentNullException("databaseName");
			}
			bool flag;
			lock (this.SyncRoot)
			{
				flag = this.databasesByName.Contains(databaseName);
			}
			return flag;
		}

		public IEnumerator GetEnumerator()
		{
			IEnumerator enumerator;
			lock (this.SyncRoot)
			{
				enumerator = this.databases.GetEnumerator();
			}
			return enumerator;
		}

		IEnumerator<IDatabase> System.Collections.Generic.IEnumerable<ZalriLio.DependencyViewer.Engine.IDatabase>.GetEnumerator()
		{
			IEnumerator<IDatabase> enumerator;
			lock (this.SyncRoot)
			{
				enumerator = this.databases.GetEnumerator();
			}
			return enumerator;
		}

		public bool Remove(IDatabase item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			lock (this.SyncRoot)
			{
				if (!this.Contains(item))
				{
					return false;
				}
				// Walking backwards keeps RemoveAt from skipping the element that slides into the
				// removed slot, and it removes every list entry whose name matches
				// case-insensitively.
				for (int i = this.databases.Count - 1; i >= 0; i--)
				{
					// The indexer locks SyncRoot again, which works because Monitor locks can be
					// re-entered by the same thread.
					IDatabase database = this[i];
					if (string.Equals(item.Name, database.Name, StringComparison.InvariantCultureIgnoreCase))
					{
						this.databases.RemoveAt(i);
					}
				}
				this.databasesByName.Remove(item.Name);
			}
			this.OnDatabaseRemoved(item);
			return true;
		}

		public event ObjectEventHandler DatabaseAdded
		{
			add
			{
				this.eventHandlers.AddHandler(DatabaseCollection.DatabaseAddedKey, value);
			}
			remove
			{
				this.eventHandlers.RemoveHandler(DatabaseCollection.DatabaseAddedKey, value);
			}
		}

		public event ObjectEventHandler DatabaseRemoved
		{
			add
			{
				this.eventHandlers.AddHandler(DatabaseCollection.DatabaseRemovedKey, value);
			}
			remove
			{
				this.eventHandlers.RemoveHandler(DatabaseCollection.DatabaseRemovedKey, value);
			}
		}

		public event EventHandler Cleared
		{
			add
			{
				this.eventHandlers.AddHandler(DatabaseCollection.ClearedKey, value);
			}
			remove
			{
				this.eventHandlers.RemoveHandler(DatabaseCollection.ClearedKey, value);
			}
		}

		/// <summary>
		/// Each Remove raises DatabaseRemoved while the outer lock is still held, and Cleared is
		/// raised once afterwards, after the lock is released.
		/// </summary>
		public void Clear()
		{
			lock (this.SyncRoot)
			{
				for (int i = this.databases.Count - 1; i >= 0; i--)
				{
					this.Remove(this.databases[i]);
				}
			}
			this.OnCleared();
		}

		/// <summary>
		/// Each database is taken out of the collection before Dispose is called on it, so removal
		/// handlers still see an undisposed object. Cleared is raised once at the end.
		/// </summary>
		public void DisposeAll()
		{
			lock (this.SyncRoot)
			{
				for (int i = this.databases.Count - 1; i >= 0; i--)
				{
					IDatabase database = this.databases[i];
					this.Remove(database);
					database.Dispose();
				}
			}
			this.OnCleared();
		}

		protected virtual void OnDatabaseAdded(IDatabase database)
		{
			this.eventHandlers.Fire(DatabaseCollection.DatabaseAddedKey, this, new DatabaseEventArgs(database));
		}

		protected virtual void OnDatabaseRemoved(IDatabase database)
		{
			this.eventHandlers.Fire(DatabaseCollection.DatabaseRemovedKey, this, new DatabaseEventArgs(database));
		}

		protected virtual void OnCleared()
		{
			this.eventHandlers.Fire(DatabaseCollection.ClearedKey, this, EventArgs.Empty);
		}
	}
}

namespace ZalriLio.DependencyViewer.Engine
{
	/// <summary>
	/// Holds placeholder objects for names that a database's own objects do not satisfy. Its owner
	/// is the database itself.
	/// </summary>
	internal class DatabaseUnresolvedObjectStore : DependencyObjectStore
	{
		internal IDatabase Database
		{
			get
			{
				return this.Owner as IDatabase;
			}
		}

		/// <summary>
		/// The owner is cast to IDependencyLoader, so a database that does not implement it makes
		/// this constructor throw InvalidCastException.
		/// </summary>
		internal DatabaseUnresolvedObjectStore(IDatabase owner) : base((IDependencyLoader)owner, owner.IsCaseSensitive)
		{
		}

		internal DatabaseUnresolvedObjectStore(IDatabase owner, System.Xml.XmlReader reader) : base((IDependencyLoader)owner, reader)
		{
		}

		/// <summary>
		/// A repeated lookup of the same unmatched name returns the placeholder created the first
		/// time, because the new qualified name is registered and FindMatch finds it afterwards.
		/// </summary>
		[ZalriLio.Util.DoNotCaptureVariables]
		public override IDependencyObject FindByName(ObjectName name)
		{
			IDependencyObject @class;
			lock (this.syncRoot)
			{
				ObjectName qualifiedName = this.FindMatch(name);
				if (qualifiedName == null)
				{
					IDatabase database = this.Database;
					// Server and database come from the owning database, while owner and object
					// name come from the request. Names are case-sensitive only when
					// IsCaseSensitive is exactly TriState.True.
					qualifiedName = new ObjectName(database.LiveDatabaseSource.ServerName, database.Name, name.Owner, name.Name, database.IsCaseSensitive == ZalriLio.Util.TriState.True);
					@class = new UnresolvedReference(this.Database, qualifiedName);
					// The name is registered in all four lookup tables together, so that lookups
					// by name, by object and by id stay consistent.
					this.qualifiedNames.Add(qualifiedName);
					this.objectsByQualifiedName.Add(qualifiedName, @class);
					this.qualifiedNamesByObject.Add(@class, qualifiedName);
					this.objectsById.Add(@class.DependencyViewerID, @class);
				}
				else
				{
					@class = this.objectsByQualifiedName[qualifiedName] as IDependencyObject;
				}
			}
			return @class;
		}

		public override void Replace(IDependencyObject oldObject, IDependencyObject newObject)
		{
			throw new NotImplementedException("Still to do.");
		}
	}
}
