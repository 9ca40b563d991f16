using ZalriLio.DalbeBex.Logging;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	#region FkAction
	/// <summary>
	/// Used for ON DELETE, ON UPDATE, FOR REPLICATION and SELECTIVITY clauses
	/// </summary>
	public enum FkAction
	{
		/// <summary>
		/// ParserInternalUseOnly:FkAction_Unknown
		/// </summary>
		Unknown,
		/// <summary>
		/// ParserInternalUseOnly:FkAction_Ambiguous
		/// </summary>
		Ambiguous,
		/// <summary>
		/// NOT SPECIFIED. For AlterFor/ForReplication, this means NOT FOR REPLICATION
		/// </summary>
		NotSpecified,
		/// <summary>
		/// NO ACTION (not applicable for SELECTIVITY clauses - only cascade or set null is an acceptable action)
		/// </summary>
		NoAction,
		/// <summary>
		/// CASCADE
		/// </summary>
		Cascade,
		/// <summary>
		/// SET DEFAULT (not applicable for SELECTIVITY clauses - only cascade or set null is an acceptable action)
		/// </summary>
		SetDefault,
		/// <summary>
		/// SET NULL
		/// </summary>
		SetNull
	}
	#endregion
}
