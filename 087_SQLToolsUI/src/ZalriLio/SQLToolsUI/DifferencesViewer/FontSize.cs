/*
 * Names three font sizes, numbered upward from smallest.
 */
namespace ZalriLio.SQLToolsUI.DifferencesViewer
{
	public enum FontSize
	{
		/// <summary>
		/// Zero, so an unset FontSize defaults to Tiny.
		/// </summary>
		Tiny = 0,
		Small = 1,
		Medium = 2
	}
}
