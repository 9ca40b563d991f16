/*
 * Delegate, and a listener extending Listener, told when each parser rule is entered and exited.
 */
namespace antlr.debug
{
	public delegate void TraceEventHandler(object sender, TraceEventArgs e);
	public interface TraceListener : Listener
	{
		void enterRule(object source, antlr.debug.TraceEventArgs e);
		void exitRule(object source, antlr.debug.TraceEventArgs e);
	}
}
