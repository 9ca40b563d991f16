/*
 * Computes, for each rank, a spacing value per node that applies to the gap to the node's next
 * neighbour and stores it in the data store under that left node. Compact first calls
 * AssignSpacing to set a baseline from node sizes. It then maps chain edges to the edges at their
 * non-chain ends and lowers the spacing between small nodes whose edges meet the same node. Set
 * StrongSpacing and WeakSpacing before calling either method.
 */
using System;
using App.Maps;
using GraphAlgorithms;

namespace GraphLayout
{
	/// <summary>
	/// Assigns the spacing between neighbouring nodes of each rank.
	/// </summary>
	internal class Compactor
	{
	public Compactor()
	{
	}

	public virtual void SetStrongSpacing(double value)
	{
		this.StrongSpacing = value;
	}

	public virtual void SetWeakSpacing(double value)
	{
		this.WeakSpacing = value;
	}

	/// <summary>
	/// The last node of a rank gets no value. The measure compared here is node height, and a value
	/// of exactly 1.0 counts as neither larger nor smaller. Example: heights 0.5 and 30, where the
	/// small node has no edges, give 0; heights 0.5 and 0.8 give WeakSpacing.
	/// </summary>
	public virtual void AssignSpacing(LayoutGraph graph, NodeList[] ranks, 
		 IMutableStore data) {
		for(int r = 0; r < ranks.Length; r++) {
			  INodeCursor nodes1 = ranks[r].GetNodeCursor();
			if (nodes1.IsValid) {
			  Vertex node1 = nodes1.Node;
			  double width1 = graph.GetHeight(node1);
			  nodes1.Advance();
			  while (nodes1.IsValid) {
				 Vertex node2 = nodes1.Node;
				 double width2 = graph.GetHeight(node2);

				 if(width2 > 1.0 && width1 >1.0) {
					 data.SetDouble(node1, StrongSpacing);
				 } else if (width2 < 1.0 && width1 < 1.0) {
					 data.SetDouble(node1, WeakSpacing);
				 } else if(width1 < 1.0 && node1.Degree == 0) {
					 data.SetDouble(node1, 0);
				 } else if(width2 < 1.0 && node2.Degree == 0) {
					 data.SetDouble(node1, 0);
				 } else
					 data.SetDouble(node1,WeakSpacing);

				 node1 = node2;
				 width1 = width2;
				 nodes1.Advance();
				  }
			}
		}
	}

	public virtual void Compact(LayoutGraph graph, NodeList[] ranks, 
		  ITypedAccessor @is, IMutableStore data) {

		AssignSpacing(graph, ranks, data);

		//check again the nodes and adjust the space for the ones that are 
		//directly connected (through horizontal edges) to other nodes

		Edge[] predecessor = new Edge[graph.EdgeCount];
		Edge[] successor = new Edge[graph.EdgeCount];

		INodeCursor nodeIt = graph.GetNodeCursor();
		while(nodeIt.IsValid) {
         Vertex node = nodeIt.Node;
			// A walk starts only from a node outside any chain. It follows each first in-edge back
			// through chain nodes and maps each edge with a chain source to the in-edge reaching
			// this node. The out-edge walk below mirrors this.
			if(@is.GetValue(node) == null) {
				for (Edge predecessorEdge = node.FirstInEdge; predecessorEdge !=
					null; predecessorEdge = predecessorEdge.NextInEdge) {
			  
					Edge edge = predecessorEdge;
			  
					Vertex predecessorNode = edge.Source;

					while(@is.GetValue(predecessorNode) != null) {
						successor[edge.Index] = predecessorEdge;
						edge = predecessorNode.FirstInEdge;
						predecessorNode = edge.Source;
					}
				}
			
				for (Edge successorEdge = node.FirstOutEdge; successorEdge != null; 
					successorEdge = successorEdge.NextOutEdge) {
					Edge edge = successorEdge;
					Vertex successorNode = edge.Target;

					while (@is.GetValue(successorNode) != null) {
						predecessor[edge.Index] = successorEdge;
						edge = successorNode.FirstOutEdge;
						successorNode = edge.Target;
					}
				}
			}
         nodeIt.Advance();
		}


		for(int r = 0; r < ranks.Length; r++) {
			  INodeCursor nodes1 = ranks[r].GetNodeCursor();
			if (nodes1.IsValid) {
			  Vertex node1 = nodes1.Node;
			  double width1 = graph.GetWidth(node1);
			  nodes1.Advance();
			  while (nodes1.IsValid) {
				 Vertex node2 = nodes1.Node;
				 double width2 = graph.GetWidth(node2);

				 // Only pairs with widths of at most 1.0 are tightened. If the pair's in-edges
				 // leave the same node, the spacing is capped at the distance between the two
				 // source ports less half the summed widths. For chain nodes, the edges compared
				 // are those that start their chains. Example: ports at x -10 and 10 with widths 1
				 // and 1 give 20 - 1 = 19.
				 if(width2 <= 1.0 && width1 <=1.0) {
					bool inLast = false;
					if(node2.InDegree == 1 && node1.InDegree == 1) {
						Edge hEdge1 = node1.FirstInEdge; //the predecessors
						Edge hEdge2 = node2.FirstInEdge;
						if(@is.GetValue(node2) != null &&
							@is.GetValue(node1) != null) { //if the nodes were part of some chain ...
							hEdge1 = predecessor[hEdge1.Index];
							hEdge2 = predecessor[hEdge2.Index];
						}
						if(hEdge1.Source == hEdge2.Source) {
							double mx = System.Math.Abs(graph.GetSourcePointRel(hEdge1).XCoord
								-graph.GetSourcePointRel(hEdge2).XCoord)-0.5*(width2+width1);
							if(data.GetDoubleValue(node1) > mx)
								data.SetDouble(node1, mx);
							inLast = true;
						}
					}

					if(node2.OutDegree == 1 && node1.OutDegree == 1) {
						Edge hEdge1 = node1.FirstOutEdge;
						Edge hEdge2 = node2.FirstOutEdge;
						if(@is.GetValue(node2) != null &&
							@is.GetValue(node1) != null) { //if the nodes were part of some chain ...
							hEdge1 = successor[hEdge1.Index];
							hEdge2 = successor[hEdge2.Index];
						}
						if(hEdge1.Target == hEdge2.Target) {
							double mx = System.Math.Abs(graph.GetTargetPointRel(hEdge1).XCoord-
								graph.GetTargetPointRel(hEdge2).XCoord)-
								0.5*(width2+width1);
							double my = data.GetDoubleValue(node1);
							// After an in-side match, the maximum keeps the out-side check from
							// lowering the value further.
							if(inLast)
								mx = System.Math.Max(mx, my);
							if(mx < my)
								data.SetDouble(node1,mx);
						}
					}   
				 }

				 node1 = node2;
				 width1 = width2;
				 nodes1.Advance();
				  }
			}
		}
	}

	  /// <summary>
	  /// Used only when both nodes are taller than 1.0. Both fields default to 0.
	  /// </summary>
	  internal double StrongSpacing = 0;
	  internal double WeakSpacing = 0;
	}
}
