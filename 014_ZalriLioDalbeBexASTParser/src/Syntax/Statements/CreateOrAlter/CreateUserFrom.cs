namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public enum CreateUserFrom
	{
		/// <summary>
		/// WithoutLogin is CREATE USER ... WITHOUT LOGIN; Unknown is the zero default.
		/// </summary>
		Unknown,
		NotSpecified,
		Login,
		Certificate,
		AsymmetricKey,
		ExternalProvider,
		WithoutLogin
	}
}
