/*
 * Wraps one live database source and the Database object that is registered for dependency
 * viewing. The Database is attached by Connect, by SetDatabase or by the two-argument constructor.
 * The wrapper also keeps a reference count and a last access time for DalbeBexDatabaseCache.
 * AddReference and ReleaseReference change the count and stamp the time, and CompareTo orders
 * wrappers by that time so the cache can evict the oldest unreferenced ones. Status events from
 * the Database are raised again to this wrapper's Status subscribers, and most state is read and
 * changed under syncRoot.
 */
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Util;
using System;
using System.Data.SqlClient;

namespace ZalriLio.DependencyViewer.Engine
{
	using Options = ZalriLio.DalbeBex.Engine.Options;

	internal class DalbeBexDatabaseWrapper : IDisposable, IComparable
	{
		/// <summary>
		/// Key under which Status handlers are stored in eventHandlers.
		/// </summary>
		private static readonly object StatusEventKey = new object();

		[DoNotCapture]
		private readonly LiveDatabaseSource liveDatabaseSource;

		protected Database database;

		private bool disposed;

		/// <summary>
		/// Not clamped, so extra ReleaseReference calls can push it below zero; the cache treats
		/// any value of zero or less as unused.
		/// </summary>
		private int referenceCount;

		/// <summary>
		/// Becomes true once a Database is attached. Connect does its work only while this is
		/// false.
		/// </summary>
		private bool registered;

		private TriState isCaseSensitive;

		private readonly object syncRoot = new object();

		private readonly EventHandlerSet eventHandlers = EventHandlerSet.Synchronized(new EventHandlerSet());

		/// <summary>
		/// Local time in DateTime ticks (100 ns units), first set at construction.
		/// </summary>
		private long lastAccessTime = DateTime.Now.Ticks;

		[DoNotCaptureVariables]
		internal DalbeBexDatabaseWrapper(LiveDatabaseSource liveDatabaseSource)
		{
			this.liveDatabaseSource = liveDatabaseSource;
		}
		[DoNotCaptureVariables]
		internal DalbeBexDatabaseWrapper(LiveDatabaseSource liveDatabaseSource, Database database)
		{
			this.liveDatabaseSource = liveDatabaseSource;
			this.database = database;
			Database database2 = this.database;
			// Appends this wrapper's handler and keeps any already on the delegate. Connect and
			// SetDatabase instead replace the whole delegate.
			database2.Status = (StatusEventHandler)Delegate.Combine(database2.Status, new StatusEventHandler(this.HandleDatabaseStatus));
			this.registered = true;
		}
		internal LiveDatabaseSource LiveDatabaseSource
		{
			[DoNotCaptureVariables]
			get
			{
				return this.liveDatabaseSource;
			}
		}
		public TriState IsCaseSensitive
		{
			get
			{
				return this.isCaseSensitive;
			}
			protected set
			{
				this.isCaseSensitive = value;
			}
		}
        internal bool IsRegistered
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.registered;
				}
			}
		}
		internal Database Database
		{
			get
			{
				Database result;
				lock (this.syncRoot)
				{
					result = this.database;
				}
				return result;
			}
		}
		internal int ReferenceCount
		{
			get
			{
				int result;
				lock (this.syncRoot)
				{
					result = this.referenceCount;
				}
				return result;
			}
		}
		internal long LastAccessTime
		{
			get
			{
				return this.lastAccessTime;
			}
			private set
			{
				this.lastAccessTime = value;
			}
		}
		public int CompareTo(object o)
		{
			// Throws if o is not a DalbeBexDatabaseWrapper, because the cast gives null.
			return this.LastAccessTime.CompareTo((o as DalbeBexDatabaseWrapper).LastAccessTime);
		}
		public void Dispose()
		{
			this.Dispose(true);
		}
		internal event StatusEventHandler Status
		{
			add
			{
				this.eventHandlers.AddHandler(StatusEventKey, value);
			}
			remove
			{
				this.eventHandlers.RemoveHandler(StatusEventKey, value);
			}
		}
		internal static Options BuildOptions(TriState caseSensitive)
		{
			// Starts from the defaults without IgnoreFileGroups and removes IgnoreFillFactor at
			// the end. Only TriState.True adds CaseSensitiveObjectDefinition; False or any other
			// value leaves it out.
			Options options = Options.Default.Except(new Options[]
			{
				Options.IgnoreFileGroups
			});
			if (caseSensitive == TriState.True)
			{
				options = options.Plus(new Options[]
				{
					Options.CaseSensitiveObjectDefinition
				});
			}
			options = options.Except(new Options[]
			{
				Options.IgnoreFillFactor
			});
			return options;
		}
		[DoNotCaptureVariables]
		internal virtual void Connect()
		{
			lock (this.syncRoot)
			{
				// Any previous Database is disposed and replaced, the collation is read, and then
				// the new one is registered. Case sensitivity must be known before BuildOptions.
				if (!this.registered)
				{
					if (this.database != null)
					{
						this.database.Dispose();
					}
					this.database = new Database();
					this.database.Status = new StatusEventHandler(this.HandleDatabaseStatus);
					LiveConnectionInstructions connectionInstructions = LiveConnectionInstructions.FromConnectionString(this.liveDatabaseSource.ToConnectionString());
					using (SqlConnection sqlConnection = new SqlConnection(this.liveDatabaseSource.ToConnectionString()))
					{
						// The SqlConnection exists only for this query and is disposed as soon as
						// it ends.
						this.IsCaseSensitive = (Database.GetLiveDatabaseCaseSensitivity(sqlConnection) ? TriState.True : TriState.False);
					}
					Options options = DalbeBexDatabaseWrapper.BuildOptions(this.IsCaseSensitive);
					this.database.RegisterForDependencyViewer(this.liveDatabaseSource.ToConnectionProperties(), new Options?(options));
					// The flag is set only after registration returns, so if registration throws,
					// the next Connect starts again with a new Database.
					this.registered = true;
				}
			}
		}
		internal void SetDatabase(Database newDatabase)
		{
			lock (this.syncRoot)
			{
				if (this.database != null)
				{
					// Delegate.Remove drops a handler with the same target and method, even though
					// this is a new delegate instance.
					this.database.Status = (StatusEventHandler)Delegate.Remove(this.database.Status, new StatusEventHandler(this.HandleDatabaseStatus));
				}
				this.database = newDatabase;
				// newDatabase must not be null. Assigning the delegate replaces any other Status
				// handlers on it.
				this.database.Status = new StatusEventHandler(this.HandleDatabaseStatus);
				this.registered = true;
			}
		}
		internal void AddReference()
		{
			lock (this.syncRoot)
			{
				this.referenceCount++;
				this.TouchLastAccess();
			}
		}
		internal void ReleaseReference()
		{
			lock (this.syncRoot)
			{
				// The count is not kept from going below zero.
				this.referenceCount--;
				this.TouchLastAccess();
			}
		}
		internal void TouchLastAccess()
		{
			lock (this.syncRoot)
			{
				this.LastAccessTime = DateTime.Now.Ticks;
			}
		}
		private void OnStatus(EventArgs e)
		{
			this.eventHandlers.Fire(StatusEventKey, this, e);
		}
		private void HandleDatabaseStatus(object sender, StatusEventArgs e)
		{
			this.OnStatus(e);
		}
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The disposed flag makes sure the Database is disposed at most once. The
				// reference count and registered flag are left unchanged.
				if (!this.disposed && this.database != null)
				{
					this.database.Dispose();
				}
				this.disposed = true;
			}
		}
	}
}
