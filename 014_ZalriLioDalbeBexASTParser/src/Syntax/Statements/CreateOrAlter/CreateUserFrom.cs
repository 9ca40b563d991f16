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
		WithoutLogin,
		/// <summary>A source the script-folder reader names; this parser does not produce it.</summary>
		NullString,
		Asymmetric_Key = AsymmetricKey,
		/// <summary>No FOR/FROM clause: the user maps to the login of its own name.</summary>
		Imported = NotSpecified
	}
}
