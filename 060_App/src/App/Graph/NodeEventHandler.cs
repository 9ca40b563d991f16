/*
 * Handler signature for IGraph's four node events, passing the sender and a NodeEdgesEventArgs.
 */
namespace App.Graph
{
	public delegate void NodeEventHandler(object sender,NodeEdgesEventArgs e);
}
