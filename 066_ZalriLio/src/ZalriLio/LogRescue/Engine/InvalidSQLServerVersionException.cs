using System;
using System.ComponentModel;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// Thrown when the user tries to connect to an unsupported version of SQL Server.
	/// </summary>
	[EditorBrowsable (EditorBrowsableState.Never)]
	public class InvalidSQLServerVersionException : ApplicationException
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public InvalidSQLServerVersionException(string message) : base(message) {}
	}
}
