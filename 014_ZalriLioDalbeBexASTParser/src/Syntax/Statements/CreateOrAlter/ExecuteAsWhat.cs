namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public enum ExecuteAsWhat
	{
		/// <summary>
		/// Unknown is zero, so an unset field is Unknown rather than NotSpecified.
		/// </summary>
		Unknown,
		NotSpecified,
		ExecuteAsCaller,
		ExecuteAsSelf,
		ExecuteAsOwner,
		ExecuteAsSpecificUser,
		ExecuteAsBadIdentifier,
		// The names the script-folder reader uses: SELF runs as the creator, taken as dbo.
		Caller = ExecuteAsCaller,
		Owner = ExecuteAsOwner,
		User = ExecuteAsSpecificUser,
		SelfDboIsImplied = ExecuteAsSelf,
		Dbo = ExecuteAsSelf
	}
}
