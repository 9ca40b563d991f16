/*
 * Declares only the handler delegate that carries token event data.
 */
namespace antlr.debug
{
	public delegate void TokenEventHandler(object sender, antlr.debug.TokenEventArgs e);
}
