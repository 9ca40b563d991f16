/*
 * Builds an auxiliary graph for routing an edge across a planar map whose nodes are layered by
 * level. Each inner face gets a vector of nodes, one per level band it spans, and the outer face
 * gets a left vector and a right vector. Each vector's nodes are chained by zero-cost edges. Each
 * planar edge adds one crossing edge per band it spans, joining the vectors on its two sides.
 * Costs, labels and the planar edge behind each crossing are kept in maps, which RemoveMarkedEdges
 * hands back before the base removal.
 */
using Algorithms;
using GraphAlgorithms;
using GraphLayout;
using System;
using Collections;

namespace GraphLayout
{
	internal class RoutingGraph : EdgeRecoverer
	{
		public const double HighCost = 100.0;

		/// <summary>
		/// Level of each planar node, filled by AssignLevels during BuildGraph.
		/// </summary>
		private IMutableStore nodeLevels;

		private EdgeRecoverer planarMap;

		private Graph2 sourceGraph;

		private IMutablePropertyStore edgeCosts;

		/// <summary>
		/// Vector of level nodes for each inner face; the outer face has none and uses the left and
		/// right vectors instead.
		/// </summary>
		private IPropertyWriter faceVectors;

		/// <summary>
		/// Lowest node level on each face, subtracted from a level to get an index into that face's
		/// vector; it is created in BuildGraph.
		/// </summary>
		private IPropertyWriter faceLevels;

		private IPropertyWriter faceNodes;

		/// <summary>
		/// Maps each crossing edge of the routing graph to the planar edge it crosses.
		/// </summary>
		private IMutablePropertyStore crossEdges;

		private IObjectList leftOuterVector;

		private IObjectList rightOuterVector;

		private readonly IMutableStore nodeLabels;

		private EdgeOrientation orientation;

		private IMutablePropertyStore highCostFilter;

		private IMutablePropertyStore lowCostFilter;

		/// <summary>
		/// Highest level assigned by the last AssignLevels call.
		/// </summary>
		protected int levelCount;

		/// <summary>
		/// The routing graph starts as an empty Graph2 given to the base; faceLevels is created
		/// later, in BuildGraph.
		/// </summary>
		public RoutingGraph(EdgeRecoverer map, EdgeOrientation edgeOrientation) : base(new Graph2())
		{
			highCostFilter = null;
			lowCostFilter = null;
			planarMap = map;
			sourceGraph = planarMap.Graph();
			orientation = edgeOrientation;
			nodeLevels = sourceGraph.CreateNodeMap();
			leftOuterVector = new ObjectList();
			rightOuterVector = new ObjectList();
			nodeLabels = base.Graph().CreateNodeMap();
			edgeCosts = base.Graph().CreateEdgeMap();
			faceVectors = planarMap.CreateFaceBuilder();
			faceNodes = planarMap.CreateFaceBuilder();
			crossEdges = base.Graph().CreateEdgeMap();
		}

		public virtual void HighCostFilter(IMutablePropertyStore filter)
		{
			highCostFilter = filter;
		}

		public virtual void LowCostFilter(IMutablePropertyStore filter)
		{
			lowCostFilter = filter;
		}

		public virtual void BuildGraph(Edge edge, EdgeList2 hiddenEdges)
		{
			Graph2 routingGraph = base.Graph();
			// The routed edge and the hidden edges are present in the source graph only while
			// levels are computed. The routed edge is taken off the caller's list again at the
			// end.
			hiddenEdges.Add(edge);
			IEdgeCursor addCursor = hiddenEdges.GetCursor2();
			for (; addCursor.IsValid; addCursor.Advance())
			{
				sourceGraph.AddEdgeSilently(addCursor.Edge);
			}
			this.levelCount = this.AssignLevels(nodeLevels);
			IEdgeCursor removeCursor = hiddenEdges.GetCursor2();
			for (; removeCursor.IsValid; removeCursor.Advance())
			{
				sourceGraph.RemoveEdgeSilently(removeCursor.Edge);
			}
			faceLevels = planarMap.CreateFaceBuilder();
			IDescriptor faceCursor = planarMap.EnumerateFaces();
			while (faceCursor.IsValid)
			{
				Face face = faceCursor.GetEntry();
				// The level range is the smallest source level and the largest target level over
				// the face's edges. For example, a face spanning levels 1 to 4 gets three nodes,
				// for bands 1, 2 and 3.
				int minLevel = 2147483647;
				int maxLevel = 0;
				IEdgeCursor faceEdgeCursor = face.GetCursor();
				while (faceEdgeCursor.IsValid)
				{
					Edge faceEdge = faceEdgeCursor.Edge;
					Vertex source = faceEdge.Source;
					Vertex target = faceEdge.Target;
					minLevel = Math.Min(minLevel, this.GetNodeLevel(source));
					maxLevel = Math.Max(maxLevel, this.GetNodeLevel(target));
					faceEdgeCursor.Advance();
				}
				faceLevels.SetInt(face, minLevel);
				if (face == planarMap.OuterFace())
				{
					// The outer face gets no face vector but matching left and right vectors
					// labelled LO and RO with their level. An edge on it later resolves to one
					// side by its orientation label.
					for (int i = 0; i < maxLevel - minLevel; i++)
					{
						Vertex leftNode = routingGraph.CreateNode();
						leftOuterVector.Add(leftNode);
						nodeLabels.SetObject(leftNode, "LO" + (minLevel + i));
						Vertex rightNode = routingGraph.CreateNode();
						rightOuterVector.Add(rightNode);
						nodeLabels.SetObject(rightNode, "RO" + (minLevel + i));
					}
				}
				else
				{
					ObjectList vector = new ObjectList(maxLevel - minLevel);
					for (int j = 0; j < maxLevel - minLevel; j++)
					{
						Vertex levelNode = routingGraph.CreateNode();
						nodeLabels.SetInt(levelNode, minLevel + j);
						vector.Add(levelNode);
					}
					SetFaceVector(face, vector);
				}
				faceCursor.Advance();
			}
			IDescriptor innerFaceCursor = planarMap.EnumerateFaces();
			while (innerFaceCursor.IsValid)
			{
				Face innerFace = innerFaceCursor.GetEntry();
				if (!innerFace.Equals(planarMap.OuterFace()))
				{
					IObjectList vector = this.GetFaceVector(innerFace);
					// Chain edges run from each band node to the next higher band at zero cost, so
					// moving within a face costs nothing.
					for (int k = 1; k < vector.Count; k++)
					{
						Edge levelEdge = routingGraph.CreateEdge((Vertex)vector.GetElementAt(k - 1), (Vertex)vector.GetElementAt(k));
						this.SetEdgeCost(levelEdge, 0.0);
					}
				}
				innerFaceCursor.Advance();
			}
			for (int l = 1; l < leftOuterVector.Count; l++)
			{
				Edge leftEdge = routingGraph.CreateEdge((Vertex)leftOuterVector.GetElementAt(l - 1), (Vertex)leftOuterVector.GetElementAt(l));
				this.SetEdgeCost(leftEdge, 0.0);
			}
			for (int m = 1; m < rightOuterVector.Count; m++)
			{
				Edge rightEdge = routingGraph.CreateEdge((Vertex)rightOuterVector.GetElementAt(m - 1), (Vertex)rightOuterVector.GetElementAt(m));
				this.SetEdgeCost(rightEdge, 0.0);
			}
			IEdgeCursor edgeCursor = sourceGraph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge sourceEdge = edgeCursor.Edge;
				Edge twinEdge = planarMap.GetTwin(edgeCursor.Edge);
				Face sourceFace = planarMap.GetFace(sourceEdge);
				Face twinFace = planarMap.GetFace(twinEdge);
				IObjectList sourceVector = this.ResolveEdgeVector(sourceEdge);
				IObjectList twinVector = this.ResolveEdgeVector(twinEdge);
				if (sourceVector == null)
				{
					sourceVector = leftOuterVector;
				}
				if (twinVector == null)
				{
					twinVector = rightOuterVector;
				}
				int sourceFaceLevel = faceLevels.GetIntValue(sourceFace);
				int twinFaceLevel = faceLevels.GetIntValue(twinFace);
				int lowLevel = Math.Min(nodeLevels.GetIntValue(sourceEdge.Source), nodeLevels.GetIntValue(sourceEdge.Target));
				int highLevel = Math.Max(nodeLevels.GetIntValue(sourceEdge.Source), nodeLevels.GetIntValue(sourceEdge.Target));
				// One crossing edge is added per band the planar edge spans, so levels 2 to 5 give
				// bands 2, 3 and 4. On each side, the band becomes an index by subtracting that
				// side's face level.
				for (int n = lowLevel; n < highLevel; n++)
				{
					Edge crossEdge = routingGraph.CreateEdge((Vertex)sourceVector.GetElementAt(n - sourceFaceLevel), (Vertex)twinVector.GetElementAt(n - twinFaceLevel));
					// The low-cost filter is checked first, so an edge marked by both filters
					// costs 1. Otherwise a high-cost mark on the edge or its twin costs HighCost,
					// and an unmarked edge costs 10.
					if (lowCostFilter != null && lowCostFilter.GetBoolValue(sourceEdge))
					{
						this.SetEdgeCost(crossEdge, 1.0);
					}
					else if (highCostFilter != null && (highCostFilter.GetBoolValue(sourceEdge) || highCostFilter.GetBoolValue(twinEdge)))
					{
						this.SetEdgeCost(crossEdge, HighCost);
					}
					else
					{
						this.SetEdgeCost(crossEdge, 10.0);
					}
					this.SetCrossEdge(crossEdge, sourceEdge);
				}
				edgeCursor.Advance();
			}
			planarMap.RunEmbedding();
			hiddenEdges.Remove(edge);
		}

		/// <summary>
		/// Longest-path layering: nodes are visited in a topological order built with
		/// LeftSideEdgeFilter, and each gets one more than the highest level among its
		/// predecessors, so a node without predecessors gets 0. For a-&gt;b, a-&gt;c, b-&gt;c the
		/// levels are 0, 1 and 2. Returns the largest level assigned.
		/// </summary>
		internal virtual int AssignLevels(IMutableStore levels)
		{
			IMutablePropertyStore filter = new LeftSideEdgeFilter(this);
			NodeList sortedNodes = TopologicalOrdering.SortNodes(sourceGraph, filter);
			int maxLevel = 0;
			INodeCursor resetCursor = sortedNodes.GetNodeCursor();
			while (resetCursor.IsValid)
			{
				levels.SetInt(resetCursor.Node, -1);
				resetCursor.Advance();
			}
			INodeCursor nodeCursor = sortedNodes.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				int predecessorLevel = -1;
				for (INodeCursor predecessorCursor = node.EnumerateInSourceNodes(); predecessorCursor.IsValid; predecessorCursor.Advance())
				{
					predecessorLevel = Math.Max(predecessorLevel, levels.GetIntValue(predecessorCursor.Node));
				}
				levels.SetInt(node, predecessorLevel + 1);
				maxLevel = Math.Max(maxLevel, predecessorLevel + 1);
				nodeCursor.Advance();
			}
			return maxLevel;
		}

		protected virtual void SetEdgeNode(Face face, Vertex node)
		{
			faceNodes.SetValue(face, node);
		}

		protected virtual Vertex GetEdgeNode(Face face)
		{
			return (Vertex)faceNodes.GetValue(face);
		}

		protected internal virtual Edge GetCrossEdge(Edge edge)
		{
			return (Edge)crossEdges.GetValue(edge);
		}

		protected virtual void SetCrossEdge(Edge edge, Edge originalEdge)
		{
			crossEdges.SetObject(edge, originalEdge);
		}

		/// <summary>
		/// Sets the cost only of edges that exist now; edges created later keep whatever
		/// SetEdgeCost gives them.
		/// </summary>
		public virtual void DefaultEdgeCost(double cost)
		{
			for (IEdgeCursor cursor = this.Graph().GetEdgeCursor(); cursor.IsValid; cursor.Advance())
			{
				edgeCosts.SetDouble(cursor.Edge, cost);
			}
		}

		protected internal virtual IMutablePropertyStore EdgeCosts()
		{
			return edgeCosts;
		}

		protected virtual double GetEdgeCost(Edge edge)
		{
			return edgeCosts.GetDoubleValue(edge);
		}

		protected internal virtual void SetEdgeCost(Edge edge, double cost)
		{
			edgeCosts.SetDouble(edge, cost);
		}

		protected internal virtual void SetNodeLabel(Vertex node, object label)
		{
			nodeLabels.SetObject(node, label);
		}

		protected virtual object GetNodeLabel(Vertex node)
		{
			return nodeLabels.GetValue(node);
		}

		protected internal virtual int GetEdgeLevel(Face face)
		{
			return faceLevels.GetIntValue(face);
		}

		protected internal virtual int GetNodeLevel(Vertex node)
		{
			return nodeLevels.GetIntValue(node);
		}

		private IObjectList GetFaceVector(Face face)
		{
			return (IObjectList)faceVectors.GetValue(face);
		}

		private void SetFaceVector(Face face, IObjectList vector)
		{
			faceVectors.SetValue(face, vector);
		}

		/// <summary>
		/// Returns the vector of the face on the edge's side. For the outer face, which has no
		/// vector, it returns the left vector when the orientation labels the edge 1, and the right
		/// vector otherwise.
		/// </summary>
		protected internal virtual IObjectList ResolveEdgeVector(Edge edge)
		{
			Face face = planarMap.GetFace(edge);
			IObjectList vector = this.GetFaceVector(face);
			if (vector == null)
			{
				if (orientation.GetEdgeLabel(edge) == 1)
				{
					vector = leftOuterVector;
				}
				else
				{
					vector = rightOuterVector;
				}
			}
			return vector;
		}

		protected virtual IObjectList LeftFace()
		{
			return leftOuterVector;
		}

		protected virtual IObjectList RightFace()
		{
			return rightOuterVector;
		}

		/// <summary>
		/// True only for the left or right outer vector itself.
		/// </summary>
		protected internal virtual bool IsOuterVector(IObjectList vector)
		{
			if (!vector.Equals(leftOuterVector))
			{
				return vector.Equals(rightOuterVector);
			}
			return true;
		}

		/// <summary>
		/// Swaps the left and right outer vectors and throws for any inner face vector.
		/// </summary>
		protected internal virtual IObjectList GetOppositeVector(IObjectList vector)
		{
			if (vector.Equals(leftOuterVector))
			{
				return rightOuterVector;
			}
			if (vector.Equals(rightOuterVector))
			{
				return leftOuterVector;
			}
			throw new Exception("given vector equals neither the left nor the right outer face vector!");
		}

		/// <summary>
		/// Boolean edge map computed on demand; it marks the edges the owner's orientation labels
		/// 1, reading that orientation on each call.
		/// </summary>
		private sealed class LeftSideEdgeFilter : DefaultGraphMap
		{
			private readonly RoutingGraph owner;

			public LeftSideEdgeFilter(RoutingGraph routingGraph) : base()
			{
				owner = routingGraph;
			}

			public override bool GetBoolValue(object item)
			{
				Edge edge = (Edge)item;
				return owner.orientation.GetEdgeLabel(edge) == 1;
			}
		}

		/// <summary>
		/// Hands each map created by this class back to the graph or planar map it came from, then
		/// runs the base removal.
		/// </summary>
		public override void RemoveMarkedEdges()
		{
			Graph2 routingGraph = base.Graph();
			sourceGraph.RegisterNodeMap(nodeLevels);
			routingGraph.RegisterEdgeMap(edgeCosts);
			planarMap.FinishFaceBuilder(faceVectors);
			planarMap.FinishFaceBuilder(faceLevels);
			planarMap.FinishFaceBuilder(faceNodes);
			routingGraph.RegisterNodeMap(nodeLabels);
			routingGraph.RegisterEdgeMap(crossEdges);
			base.RemoveMarkedEdges();
		}
	}
}
