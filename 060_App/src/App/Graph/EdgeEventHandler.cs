/*
 * Handler signature for IGraph's four edge events: EdgeAdding, EdgeAdded, EdgeRemoving and
 * EdgeRemoved.
 */
namespace App.Graph
{
	public delegate void EdgeEventHandler(object sender,EdgeEventArgs e);
}
