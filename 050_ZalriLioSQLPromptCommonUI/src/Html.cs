/*
 * Builds minimal HTML documents: WrapBody wraps markup as it is, and WrapText puts text in a CDATA
 * paragraph.
 */
namespace ZalriLio.SQLPrompt.CommonUI
{
	internal static class Html
	{
		public static string WrapBody(string html)
		{
			return "<html><body>" + html + "</body></html>";
		}

		public static string WrapText(string text)
		{
			var html = @"<html><body><p><![CDATA[" + text + "]]></p></body></html>";
			return html;
		}
	}
}
