/*
 * Zero means valid; each nonzero value names the rejected input.
 */
namespace ZalriLio.Shared.Controls.SQL
{
	public enum ValidState : int
	{
		Valid = 0,
		InvalidServerName = 1,
		InvalidUsernamePassword = 2
	}

}
