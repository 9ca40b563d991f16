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
		ExecuteAsBadIdentifier
	}
}
