/*
 * Icons a backup set can show: warning, lock, invalid or OK.
 */
namespace ZalriLio.SqlServer.SharedGUI.Model
{
	public enum BackupSetIcon
	{
		Warning,
		Lock,
		Invalid,
		OK
	}
}
