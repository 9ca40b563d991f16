/*
 * Handler signature for ISelectionModel's NodesAdded, EdgesAdded, NodesRemoved and EdgesRemoved
 * events, passing a CollectionEventArgs.
 */
namespace App.Graph
{
	public delegate void EntityCollectionChangedHandler(object sender,CollectionEventArgs e);
}
