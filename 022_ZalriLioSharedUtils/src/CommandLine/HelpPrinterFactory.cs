/*
 * Returns the HTML help printer when html is true and the plain-text printer otherwise.
 */
namespace ZalriLio.Shared.Utils.CommandLine
{
	internal static class HelpPrinterFactory
	{
		#region Methods

		public static IHelpPrinter CreateHelpPrinter(bool html)
		{
			IHelpPrinter printer = html ? (IHelpPrinter) new HtmlHelpPrinter () : new PlainTextHelpPrinter();
			return printer;
		}

		#endregion
	}
}
