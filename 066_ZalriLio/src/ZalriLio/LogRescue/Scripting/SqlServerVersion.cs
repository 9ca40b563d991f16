#region Using Directives
using System.ComponentModel;

#endregion

namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// The target SQL Server versions.
	/// </summary>
	/// <note>
	/// 	Log Rescue does not support rescuing or restoring SQL Server 7 data.
	/// </note>
	/// Although this enumerated type can be used with SqlServerScripter on its own, it was designed
	/// primarily for use with LogRescueAPI.
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum SqlServerVersion
	{
		/// <summary>
		///   Microsoft SQL Server 2000
		/// </summary>
		Sql2000 = 0,

		/// <summary>
		///   Microsoft SQL Server 2005
		/// </summary>
		Sql2005 = 1
	}
}
