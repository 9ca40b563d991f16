/*
 * A graph item with a settable location and size. Its neighbours are listed both as edges and as
 * nodes, in three groupings: connecting, incoming and outgoing. The incoming and outgoing
 * collections each come with a count. Connectedness is given for each direction and in total as a
 * long, each with a double Log counterpart.
 */
namespace App.Graph
{
	using System.Drawing;
	
	public interface INode : IGraphItem
	{
		Point Location
		{
			get; set;
		}
		
		Size Size
		{
			get; set;
		}
		
		IEdgeCollection ConnectingEdges
		{
			get;
		}
		
		INodeCollection ConnectingNodes
		{
			get;
		}
		
		IEdgeCollection IncomingEdges
		{
			get;
		}
		
		int IncomingEdgeCount
		{
			get;
		}
		
		IEdgeCollection OutgoingEdges
		{
			get;
		}
		
		int OutgoingEdgeCount
		{
			get;
		}
		
		INodeCollection IncomingNodes
		{
			get;
		}
		
		int IncomingNodeCount
		{
			get;
		}
		
		INodeCollection OutgoingNodes
		{
			get;
		}
		
		int OutgoingNodeCount
		{
			get;
		}
		
		long IncomingConnectedness
		{
			get;
		}
		
		long OutgoingConnectedness
		{
			get;
		}
		
		long TotalConnectedness
		{
			get;
		}
		
		double LogIncomingConnectedness
		{
			get;
		}
		
		double LogOutgoingConnectedness
		{
			get;
		}
		
		double LogTotalConnectedness
		{
			get;
		}
		void Resize(Size size);
	}
}
