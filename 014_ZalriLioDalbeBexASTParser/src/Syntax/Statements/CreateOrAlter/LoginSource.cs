namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	/// <summary>
	/// Password stands for a SQL login; the other members are the FROM sources of CREATE LOGIN.
	/// </summary>
	public enum LoginSource
	{
		Unknown,
		Password,
		Windows,
		Certificate,
		AsymmetricKey,
		ExternalProvider,
		/// <summary>FROM WINDOWS, the form SQL Server 2005 brought in.</summary>
		Sql9 = Windows
	}
}
