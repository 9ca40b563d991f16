/*
 * Handler signature for IGraphItem.VisibilityChanged, passing an EntityEventArgs.
 */
namespace App.Graph
{
	public delegate void VisibilityChangedHandler(object sender,EntityEventArgs e);
}
