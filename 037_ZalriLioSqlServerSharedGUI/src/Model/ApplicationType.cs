/*
 * Whether the application compares data or schema.
 */
namespace ZalriLio.SqlServer.SharedGUI.Model
{
	public enum ApplicationType
	{
		Data,
		Schema
	}
}
