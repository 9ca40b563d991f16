/*
 * Handler signature for IGraphItem.BoundsChanged, passing the sender and an
 * EntityBoundsChangedEventArgs.
 */
namespace App.Graph
{
	public delegate void BoundsChangedHandler(object sender,EntityBoundsChangedEventArgs e);
}
