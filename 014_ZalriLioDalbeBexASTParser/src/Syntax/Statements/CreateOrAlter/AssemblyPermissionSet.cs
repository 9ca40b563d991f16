namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region AssemblyPermissionSet
	/// <summary>
	/// Unknown is zero, so an unset field is Unknown rather than NotSpecified.
	/// </summary>
	public enum AssemblyPermissionSet
	{
		Unknown,
		NotSpecified,
		Safe,
		ExternalAccess,
		Unsafe,
		/// <summary>Read as SAFE by the folder reader; this parser gives it to no statement.</summary>
		DdlWorkaround,
		// The name the folder reader uses.
		External_Access = ExternalAccess
	}
	#endregion
}
