/*
 * Three text sizes, from smallest to largest; Tiny is the zero value.
 */
namespace ZalriLio.SqlServer.SharedGUI.DifferencesViewer
{
	public enum FontSize
	{
		Tiny,
		Small,
		Medium
	}
}
