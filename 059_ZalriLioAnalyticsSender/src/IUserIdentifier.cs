namespace ZalriLio.Analytics.Sender
{
	/// <summary>
	/// Identifies the user of the software.
	/// </summary>
	public interface IUserIdentifier  
	{
		/// <summary>
		/// Returns and identifier for the current user.
		/// </summary>
		/// <returns>The identifier for the current user.</returns>
		string IdentifyUser();
	}
}
