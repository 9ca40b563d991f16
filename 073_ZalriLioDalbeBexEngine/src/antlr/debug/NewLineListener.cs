/*
 * Delegate, and a listener extending Listener, that is told through hitNewLine when a new line is
 * reached.
 */
namespace antlr.debug
{
	public delegate void NewLineEventHandler(object sender, antlr.debug.NewLineEventArgs e);
	public interface NewLineListener : Listener
	{
		void hitNewLine(object source, antlr.debug.NewLineEventArgs e);
	}
}
