/*
 * Listener extending Listener, told when the parser consumes a token or looks one ahead.
 */
namespace antlr.debug
{
	public interface ParserTokenListener : Listener
	{
		void parserConsume(object source, antlr.debug.TokenEventArgs e);
		void parserLA(object source, antlr.debug.TokenEventArgs e);
	}
}
