/*
 * Delegate, and a listener extending Listener, for reporting parser error and warning messages.
 */
namespace antlr.debug
{
	public delegate void MessageEventHandler(object sender, antlr.debug.MessageEventArgs e);
	public interface MessageListener : Listener
	{
		void reportError(object source, antlr.debug.MessageEventArgs e);
		void reportWarning(object source, antlr.debug.MessageEventArgs e);
	}
}
