using ZalriLio.DalbeBex.Logging.Log;

namespace ZalriLio.DalbeBex.ASTParser
{
	/// <summary>The parser's component logger.</summary>
	internal static class ParserLogger
	{
		public static readonly ComponentLogger Parser = Logger.GetComponentLogger("Parser");
	}
}
