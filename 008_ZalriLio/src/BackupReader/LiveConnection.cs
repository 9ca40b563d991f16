/*
 * Exposes a live SQL Server database, reached through an already supplied IDbConnection, through
 * the IBackupConnection interface. The constructor builds a page provider on that connection, then
 * layers the schema provider, row provider and system-table store on top of it. LiveCommand
 * objects created here reach those providers through the internal properties. Backup-set and
 * version-detail members throw NotSupportedException. Close and Dispose release only the store and
 * never touch m_Conn.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using ZalriLio.BackupReader.MTFReader.LiveDB;
using ZalriLio.BackupReader.SqbReader.SmartAssemblyAttributes;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.BackupReader.MTFReader;

namespace ZalriLio.BackupReader
{
	/// <summary>
	/// Connection that reads data directly from a database on a live SQL Server,
	/// rather than from a backup.
	/// Not all IBackupConnection members are supported.
	/// </summary>
	[DoNotObfuscate]
	public sealed class LiveConnection : IBackupConnection, ICancellable
	{
		private readonly Assembly m_CallingAssembly;
		private readonly SQLVersion m_Version;
		private readonly IDbConnection m_Conn;
		private ISysTableStore m_Store;
		private readonly IPageProvider m_PageProvider;
		private readonly ISchemaProvider m_SchemaProvider;
		private readonly IProgressTracker m_ProgressTracker;
		private readonly RowProviderBase m_RowProvider;

		/// <summary>
		/// asm is stored before the null check on conn. The page provider is built first because
		/// the schema provider, the row provider and the store's Initialise call all take it.
		/// </summary>
		public LiveConnection(Assembly asm, IDbConnection conn, SQLVersion version, ILogRecorder logRecorder)
		{
			m_CallingAssembly = asm;

			if (conn == null)
				throw new ArgumentNullException("conn");

			// The check relies on SQLVersion values increasing with release, so any value ordered
			// below SqlServer2008 is rejected.
			if (version < SQLVersion.SqlServer2008)
				throw new ArgumentException("The minimum version of SQL Server required for LiveDB Reading is SQL Server 2008");

			m_Conn = conn;
			m_Version = version;
			m_Store = new LiveSysTableStore(m_Conn);
			m_PageProvider = new LivePageProvider(m_Conn, logRecorder);
			m_SchemaProvider = new LiveSchemaProvider(m_PageProvider, m_Conn);
			m_RowProvider = new RowProvider(m_PageProvider, true);
			m_ProgressTracker = null;
			// The store is initialised only after m_PageProvider is assigned. Null is passed as
			// its second argument.
			m_Store.Initialise(m_PageProvider, null);
		}

		internal Assembly Assembly
		{
			get { return m_CallingAssembly; }
		}

		public string ConnectionString
		{
			[DoNotCaptureVariables]
			get { return m_Conn.ConnectionString; }
			// The connection string always comes from the wrapped connection, so any assignment is
			// refused.
			set { throw new InvalidOperationException("Cannot change connection string"); }
		}

		/// <summary>
		/// Tables are populated one at a time in list order through the shared providers. The
		/// tracker passed is always null, so no progress is reported.
		/// </summary>
		public void PopulateAdditionalSystemTables(List<ITableName> tables)
		{
			foreach (ITableName table in tables)
				m_Store.PopulateTable(table, m_PageProvider, m_SchemaProvider, m_ProgressTracker);
		}

		/// <summary>
		/// Copies the params array into a list and delegates, so an empty call populates nothing.
		/// </summary>
		public void PopulateAdditionalSystemTables(params ITableName[] tables)
		{
			PopulateAdditionalSystemTables(new List<ITableName>(tables));
		}

		public bool IsPasswordRequired()
		{
			return false;
		}

		public IList<IBackupSet> GetBackupSets()
		{
			throw new NotSupportedException("GetBackupSets is not supported by LiveConnection");
		}

		public void UseBackupSet(IBackupSet ibackupSet)
		{
			throw new NotSupportedException("UseBackupSet is not supported by LiveConnection");
		}

		public IBackupSet CurrentBackupSet
		{
			get { throw new NotSupportedException("CurrentBackupSet is not supported by LiveConnection"); }
		}

		/// <summary>
		/// Any failure building the command is logged and then rethrown with its stack trace
		/// intact.
		/// </summary>
		public IDbCommand CreateCommand()
		{
			try
			{
				return new LiveCommand(this);
			}
			catch (Exception ex)
			{
				Logger.Default.Log(ex);
				throw;
			}
		}

		internal ISchemaProvider SchemaProvider
		{
			get { return m_SchemaProvider; }
		}

		internal IPageProvider PageProvider
		{
			get
			{
				return m_PageProvider;
			}
		}

		internal RowProviderBase RowProvider
		{
			get
			{
				return m_RowProvider;
			}
		}

		public IDbCommand CreateSysTableCommand()
		{
			return m_Store.CreateCommand();
		}

		public int SQLServerInternalVersionNumber
		{
			get { throw new NotSupportedException("SQLServerInternalVersionNumber is not supported by LiveConnection"); }
		}

		/// <summary>
		/// Returns the numeric value of the SQLVersion given at construction.
		/// </summary>
		public int Version
		{
			get { return (int)m_Version; }
		}

		public int CompatibilityVersion
		{
			get { throw new NotSupportedException("CompatibilityVersion is not supported by LiveConnection"); }
		}

		/// <summary>
		/// The explicit IDbConnection implementation behaves exactly like the public CreateCommand.
		/// </summary>
		IDbCommand IDbConnection.CreateCommand()
		{
			try
			{
				return new LiveCommand(this);
			}
			catch (Exception ex)
			{
				Logger.Default.Log(ex);
				throw;
			}
		}

		public Guid DatabaseGuid
		{
			get { throw new NotSupportedException("DatabaseGuid is not supported by LiveConnection"); }
		}

		public void OpenForMetaInformation()
		{
		}

		/// <summary>
		/// Nothing here opens m_Conn, and State reports that connection's own state.
		/// </summary>
		public void Open()
		{
		}

		public void Close()
		{
			Dispose();
		}

		/// <summary>
		/// Dispose can be called repeatedly because m_Store is nulled after the first call. After
		/// that, members that use the store fail.
		/// </summary>
		public void Dispose()
		{
			if (m_Store != null)
				m_Store.Dispose();

			m_Store = null;
		}

		public ConnectionState State
		{
			get { return m_Conn.State; }
		}

		public void CancelOperation()
		{
		}

		public IDbTransaction BeginTransaction(IsolationLevel il)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public IDbTransaction BeginTransaction()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void ChangeDatabase(string databaseName)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		private StatusEventHandler m_StatusEventHandler;
		private string m_StatusMessage;
		private int m_StatusPercentage;

		/// <summary>
		/// A default logging handler is created on first read, so assigning null restores the
		/// default on the next get.
		/// </summary>
		public StatusEventHandler Status
		{
			get
			{
				if (null == m_StatusEventHandler)
				{
					m_StatusEventHandler = new StatusEventHandler(SimpleStatusHandler);
				}
				return m_StatusEventHandler;
			}
			set { m_StatusEventHandler = value; }
		}

		public string BackupTemporaryDirectory
		{
			get { return m_Store.DataStoreDirectory; }
		}

		/// <summary>
		/// Repeated events are filtered out so the log records only changes. For example, messages
		/// "A", "A", "B" log twice. Because m_StatusPercentage starts at 0, a first event reporting
		/// 0% is not logged.
		/// </summary>
		private void SimpleStatusHandler(object sender, StatusEventArgs ea)
		{
			// while updating is very 'in-progress', we want to display when we get:
			// * a new message
			// * a percentage update
			//
			if (ea.Message != m_StatusMessage && !string.IsNullOrEmpty(ea.Message))
			{
				// new message
				Logger.Default.Log("Status message: {0}", ea.Message);
				m_StatusMessage = ea.Message;
			}
			if (ea.Percentage != m_StatusPercentage)
			{
				// new percentage
				Logger.Default.Log("Status: {0}% complete", ea.Percentage);
				m_StatusPercentage = ea.Percentage;
			}
		}

		public int ConnectionTimeout
		{
			// Always reports zero, whatever the wrapped connection's timeout is.
			get { return 0; }
		}

		public string Database
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}
	}
}
