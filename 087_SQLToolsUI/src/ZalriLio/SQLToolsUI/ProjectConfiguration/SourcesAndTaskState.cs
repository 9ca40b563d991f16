namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	/// <summary>
	/// Describes a source of database names.
	/// </summary>
	/// 
	/// <remarks>
	/// Specialized or customized implementations for different data sources, 
	/// for example, SQL Server, files, or Zip archives.
	/// </remarks> 
	public interface IDatabaseSource
	{
		/// <summary>
		/// Returns an list of database names.
		/// </summary>
		/// <param name="server">The server to connect to.</param>
		/// <param name="force">If true, do not use a previously cached list of servers.</param>
		/// <returns>A list of database names.</returns>
		string[] GetDatabases(string server, bool force);

		/// <summary>
		/// Returns an list of database names.
		/// </summary>
		/// <param name="server">The server to connect to.</param> 
		/// <param name="username">The username</param>
		/// <param name="password">The password</param>
		/// <param name="force">If true, do not use a previously cached list of servers.</param>
		/// <returns>A list of database names.</returns>
		string[] GetDatabases(string server, string username, string password, bool force);

		/// <summary>
		/// Returns the last exception that occurred, or an empty string.
		/// </summary>
		string LastError { get; }

		/// <summary>
		/// True if the server source is thread-safe.
		/// Provided to allow for synchronization issues with COM objects.
		/// </summary>
		bool IsThreadSafe { get; } 
	}

	/// <summary>
	/// Describes a source of server names.
	/// </summary>
	/// 
	/// <remarks>
	/// Specialized or customized implementations for different data sources, 
	/// for example, SQL Server, files, or Zip archives.
	/// </remarks> 
	public interface IServerSource
	{
		/// <summary>
		/// Returns an array of SQL Server server names.
		/// </summary>
		/// <param name="force">If true, do not use a previously cached list of servers.</param>
		/// <returns>An array of server names.</returns>
		string[] GetServers(bool force);

		/// <summary>
		/// True if the server source is thread-safe.
		/// Provided to allow for synchronization issues with COM objects.
		/// </summary>
		bool IsThreadSafe { get; } 
	}

	/// <summary>
	/// States of an asynchronous task.
	/// </summary>
	public enum TaskState
	{
		/// <summary>
		/// No pending tasks.
		/// </summary>
		None,

		/// <summary>
		/// The task has finished.
		/// </summary>
		NeedToCallFinished,

		/// <summary>
		/// The task has been refreshed.
		/// </summary> 
		NeedToCallRefresh,

		/// <summary>
		/// The task has been cancelled.
		/// </summary> 
		NeedToCallCancel,

		/// <summary>
		/// The task encountered an exception.
		/// </summary> 
		NeedToCallException,

		/// <summary>
		/// The task has started.
		/// </summary> 
		NeedToCallStarted
	} 
}
