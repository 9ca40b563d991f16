/*
 * Handler signature for IEdge.PathChanged, passing a PathChangedEventArgs.
 */
namespace App.Graph
{
	public delegate void PathChangedHandler(object sender,PathChangedEventArgs e);
}
