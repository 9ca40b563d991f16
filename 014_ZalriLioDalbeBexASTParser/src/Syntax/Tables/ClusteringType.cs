using System;
using ZalriLio.DalbeBex.Logging;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	#region ClusteringType
	/// <summary>
	/// Used in table constraints to determine whether the index that underlies this constraint is clustered...
	/// </summary>
	public enum ClusteringType
	{
		/// <summary>
		/// The zero default: neither CLUSTERED nor NONCLUSTERED was written, and the server then
		/// chooses by constraint kind.
		/// </summary>
		NotSpecified,
		/// <summary>
		/// Index underlying constraint is clustered
		/// </summary>
		Clustered,
		/// <summary>
		/// Index underlying constraint is nonclustered
		/// </summary>
		NonClustered
	}
	#endregion
}
