/*
 * Names three display formats: HTML, RTF and plain text.
 */
namespace ZalriLio.SQL.Controls.InteractiveHelp
{
	public enum DisplayFormat
	{
		HTML,
		RTF,
		Text
	}
}
