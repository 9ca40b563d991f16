/*
 * Validation outcome: valid, invalid server name, or invalid username and password.
 */
namespace ZalriLio.SQL.Controls
{
	public enum ValidState
	{
		Valid,
		InvalidServerName,
		InvalidUsernamePassword
	}
}
