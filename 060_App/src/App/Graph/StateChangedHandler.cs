/*
 * Handler signature for IGraphItem.StateChanged, passing a NodeStateEventArgs.
 */
namespace App.Graph
{
	public delegate void StateChangedHandler(object sender,NodeStateEventArgs e);
}
