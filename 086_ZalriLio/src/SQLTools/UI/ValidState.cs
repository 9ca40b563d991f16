namespace ZalriLio.SQLTools.UI
{
	/// <summary>
	/// What SelectDatabaseControlBase.State finds wrong with the entered connection: the server or
	/// database is missing, or the SQL sign-in has no user name.
	/// </summary>
	public enum ValidState
	{
		OK,
		DataSourceError,
		AuthenticationError
	}
}
