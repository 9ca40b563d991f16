/*
 * Gives servers and databases an integer identity, fetched from DataManager when each item is
 * constructed. One static dictionary, locked on itself, maps identity to item: setting Identity
 * moves the entry and disposing removes it. Static helpers take a snapshot of the registered
 * servers and ask DataManager to refresh them, either fully or for a bounded time window. Activity
 * history changes are raised on the item and then routed up the hierarchy.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
	/// <summary>
	/// Abstract storage of one physical items in the SQL Server Backup C.C. hierarchy. 
	/// In the hierarchy the physical object classifier only contains instaces i.e. 
	/// servers and databases. To our sense it can also be catagory items such as mirrored 
	/// server & databases, delivery view, latest deliveries etc.
	/// 
	/// The PhysicalHierarchyItem class derives from the main BaseHierarchyItem with the 
	/// added notion of identity (an integer which is usable as e.g. a key for dictionary).
	/// </summary>
	public abstract class PhysicalHierarchyItem : BaseHierarchyItem
	{
		#region Constructor + static management

		/// <summary>
		/// Starts as InvalidIdentity, so the first Identity assignment in the constructor has no
		/// old entry to unregister.
		/// </summary>
		int m_identity = InvalidIdentity;
		/// <summary>
		/// The type tests see the runtime derived type even though this base constructor runs
		/// first. A server must have no parent and a database needs a Server parent, otherwise
		/// ArgumentException is thrown; any other subclass gets InvalidOperationException. Identity
		/// is set through the property, which registers the item.
		/// </summary>
		protected PhysicalHierarchyItem(string name, PhysicalHierarchyItem parent)
		{

			if (this is Server)
			{
				if (parent != null)
					throw new ArgumentException();
				bool found;
				Identity = DataManager.GetServerIdentity(name, out found);
			}
			else if (this is Database)
			{
				if (!(parent is Server))
					throw new ArgumentException();
				bool found;
				Identity = DataManager.GetDatabaseIdentity(name, parent as Server, out found);
			}
			else
				throw new InvalidOperationException();
		}

		/// <summary>
		/// Returns a new list copied under the lock, so callers can iterate it while items are
		/// registered or removed; its order follows dictionary enumeration.
		/// </summary>
		public static List<Server> AllServers
		{
			get
			{
				List<Server> Servers = new List<Server>();
				lock (m_mapIdentityToHierarchyItem)
				{
					foreach (KeyValuePair<int, PhysicalHierarchyItem> kvp in m_mapIdentityToHierarchyItem)
						if (kvp.Value is Server)
							Servers.Add(kvp.Value as Server);
				}
				return Servers;
			}
		}

		#endregion


		#region Refreshing

		public event PhysicalHierarchyItemTimeEventHandler ActivityHistoryChanged;
		#endregion


		#region Sp. methods for all servers

		public static void RequestUpdateAllServers()
		{
			List<Server> Servers = new List<Server>();
			lock (m_mapIdentityToHierarchyItem)
			{
				foreach (KeyValuePair<int, PhysicalHierarchyItem> kvp in m_mapIdentityToHierarchyItem)
					if (kvp.Value is Server)
						Servers.Add(kvp.Value as Server);
			}

			// DataManager.RequestUpdate runs after the lock is released, so the map is not held
			// while each update is requested.
			foreach (Server S in Servers)
			{
				DataManager.RequestUpdate(S);
			}
		}


		public static void RequestUpdateServers(IEnumerable<Server> servers, DateTime start, DateTime end)
		{
			foreach (Server S in servers)
			{
				if (S.ConnectionState.State == ConnectionStates.Successful)
				{
					S.BeginRefreshServerInformation();
					S.RefreshBackupInstallationInformation();

					// Client now is converted to server time before it caps the window end.
					DateTime serverTimeNowTimes3 = S.ClientLocalTimeToServerTime(DateTime.Now);
					DateTime latestTimeSoFarTimes3 = S.LatestRetrivedTimeSoFar;
					if (latestTimeSoFarTimes3 < start)
						latestTimeSoFarTimes3 = start;
					// The end is five days past the clamped start, then capped at server now. For
					// example, latest 1 Jan with start 3 Jan gives a window of 3 Jan to 8 Jan.
					DateTime thirtyDaysAfterTimes3 = latestTimeSoFarTimes3 + new TimeSpan(5, 0, 0, 0, 0);
					if (thirtyDaysAfterTimes3 > serverTimeNowTimes3)
						thirtyDaysAfterTimes3 = serverTimeNowTimes3;
					// If the clamped start is already at or past server now, the window is empty
					// and no request is sent.
					if (latestTimeSoFarTimes3 < thirtyDaysAfterTimes3)
						DataManager.RequestUpdate(S, latestTimeSoFarTimes3, thirtyDaysAfterTimes3, null);
				}
			}
		}
		public virtual void RequestUpdate()
		{

		}

		#endregion



		#region Overrided methods

		protected override void DisposeManagedResources()
		{
			// The item leaves the identity map before base disposal, so GetByIdentity stops
			// returning it.
			UnregisterByIdentity(this);
			base.DisposeManagedResources();
		}

		#endregion

		/// <summary>
		/// Returns null if no such registered identity
		/// </summary>
		public static PhysicalHierarchyItem GetByIdentity(int identity)
		{
			// InvalidIdentity is never stored, so looking up 0 also yields null.
			lock (m_mapIdentityToHierarchyItem)
			{
				PhysicalHierarchyItem result;
				if (m_mapIdentityToHierarchyItem.TryGetValue(identity, out result))
					return result;
			}
			return null;
		}
		private static void RegisterByIdentity(PhysicalHierarchyItem item)
		{
			lock (m_mapIdentityToHierarchyItem)
			{
				// Indexer assignment replaces any item already held under this identity, so the
				// last one registered wins.
				if (item.Identity != PhysicalHierarchyItem.InvalidIdentity)
					m_mapIdentityToHierarchyItem[item.Identity] = item;
			}
		}
		private static void UnregisterByIdentity(PhysicalHierarchyItem item)
		{
			lock (m_mapIdentityToHierarchyItem)
			{
				// Removes by key alone, whatever item is stored under that identity.
				if (item.Identity != PhysicalHierarchyItem.InvalidIdentity)
					m_mapIdentityToHierarchyItem.Remove(item.Identity);
			}
		}

		/// <summary>
		/// Servers and databases share this one map and so one key space; it is also the lock
		/// object.
		/// </summary>
		private static readonly Dictionary<int, PhysicalHierarchyItem> m_mapIdentityToHierarchyItem = new Dictionary<int, PhysicalHierarchyItem>();
		public static readonly int InvalidIdentity = 0;

		#region Public parameters, events and properties
		public virtual int Identity
		{
			get
			{
				return m_identity;
			}
			set
			{
				// Unregistering before registering keeps the map keyed by the current value;
				// changing 5 to 9 removes key 5 and adds key 9, while setting 0 only removes the
				// entry.
				UnregisterByIdentity(this);
				m_identity = value;
				RegisterByIdentity(this);
			}
		}
		public abstract bool HasOwnJobs
		{
			get;
		}
		public virtual bool IsIdentityValid
		{
			get
			{
				return m_identity != InvalidIdentity;
			}
		}

		public bool HasOwnActivityHistory
		{
			get
			{
				// The && short-circuits, so history is only queried for items DataManager
				// recognises.
				return DataManager.IsPhysicalHierarchyItemRecognised(this)
					&& DataManager.GetHasOwnActivityHistory(this);
			}
		}

		#endregion

		internal void FireActivityHistoryChanged(DateTime startTime, DateTime endTime)
		{
			// One args object goes first to local handlers, then through RouteEventUpwards to the
			// ancestors.
			PhysicalHierarchyItemTimeEventArgs e = new PhysicalHierarchyItemTimeEventArgs(this, startTime, endTime);
			if (ActivityHistoryChanged != null)
				ActivityHistoryChanged(this, e);
			RouteEventUpwards(this, HierarchyItemEventType.ActivityHistoryChanged, e);
		}
	}

	#region PhysicalHierarchyItemTimeEventArgs
	/// <summary>
	/// Immutable carrier of the item and the start and end of the changed time range.
	/// </summary>
	public class PhysicalHierarchyItemTimeEventArgs : System.EventArgs
	{

		private readonly DateTime m_endTime;
		private readonly PhysicalHierarchyItem m_item;
		private readonly DateTime m_startTime;
		public PhysicalHierarchyItemTimeEventArgs(PhysicalHierarchyItem item, DateTime startTime, DateTime endTime)
		{
			m_item = item;
			m_startTime = startTime;
			m_endTime = endTime;
		}

		public PhysicalHierarchyItem Item
		{
			get
			{
				return m_item;
			}
		}
		public DateTime StartTime
		{
			get
			{
				return m_startTime;
			}
		}
		public DateTime EndTime
		{
			get
			{
				return m_endTime;
			}
		}


	}
	#endregion
}
