/*
 * How an include column cell is drawn: for a predefined key or for a custom key.
 */
namespace ZalriLio.SqlServer.SharedGUI.Controls.SchemaMapping
{
	internal enum IncludeColDrawState
	{
		PredefinedKey,
		CustomKey
	}
}
