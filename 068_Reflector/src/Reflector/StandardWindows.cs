/*
 * Identifiers of the four standard windows; each value ends in Window, unlike the constant names.
 */
namespace Reflector
{
	public static class StandardWindows
	{
		public const string Analyser      = "AnalyzerWindow";
		public const string Bookmark      = "BookmarkWindow";
		public const string Disassembler  = "DisassemblerWindow";
		public const string Search        = "SearchWindow";
	}
}
