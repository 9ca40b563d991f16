namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	/// <summary>
	/// Unknown is zero, so an unset field is Unknown rather than NotSpecified.
	/// </summary>
	public enum AssemblyVisibility
	{
		Unknown,
		NotSpecified,
		VisibilityOn,
		VisibilityOff,
		/// <summary>The name the folder reader uses for VISIBILITY = OFF.</summary>
		Set = VisibilityOff
	}
}
