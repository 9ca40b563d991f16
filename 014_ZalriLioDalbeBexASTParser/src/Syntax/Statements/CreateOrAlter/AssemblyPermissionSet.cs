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
		Unsafe
	}
	#endregion
}
