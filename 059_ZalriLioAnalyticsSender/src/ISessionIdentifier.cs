namespace ZalriLio.Analytics.Sender
{
	/// <summary>
	/// Identifies the current session.
	/// </summary>
	public interface ISessionIdentifier  
	{
		/// <summary>
		/// Returns the identifier for the current session.
		/// </summary>
		/// <returns>The identifier for the current session.</returns>
		string IdentifySession();
	}
}
