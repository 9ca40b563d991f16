/*
 * Parser debugging contracts: rule and semantic predicate names looked up by number, a base
 * listener with doneParsing and refresh, and the match event delegate.
 */
namespace antlr.debug
{
	public interface DebuggingParser
	{
		string getRuleName(int n);
		string getSemPredName(int n);
	}
	public interface Listener
	{
		void doneParsing(object source, antlr.debug.TraceEventArgs e);
		void refresh();
	}
	public delegate void MatchEventHandler(object sender, antlr.debug.MatchEventArgs e);
}
