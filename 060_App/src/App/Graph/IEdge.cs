/*
 * An edge as a graph item, with its source and target nodes, which are also available as a node
 * collection. Its drawn path is a Point array, with a flag for whether that path is the default
 * one. It also has a PathChanged event and a Disconnect method.
 */
namespace App.Graph
{
	using System.Drawing;
	
	public interface IEdge : IGraphItem
	{
		event PathChangedHandler PathChanged;
		INodeCollection Nodes
		{
			get;
		}
		
		INode SourceNode
		{
			get;
		}
		
		INode TargetNode
		{
			get;
		}
		
		Point[] Path
		{
			get;
		}
		
		bool HasDefaultPath
		{
			get;
		}
		void Disconnect();
	}
}
