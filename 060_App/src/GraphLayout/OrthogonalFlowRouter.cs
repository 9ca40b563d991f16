/*
 * Assigns angles and bends to an orthogonal representation by solving a min-cost flow problem on a
 * separate mirror graph. BuildFlowNetwork gives that graph a source S, a sink T, a node per vertex
 * and per face, and helper nodes around selected vertices, and records in the protected maps which
 * mirror arc belongs to which original edge. SolveFlowNetwork runs the solver and reads the flow
 * back into a bend string and an angle per edge. When CompactSizes is set, RebalanceAngles then
 * evens out angles along runs of face edges. SetState must come before Exit or ApplyFlow.
 */
using System;
using System.Text;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
	/// <summary>
	/// Performs orthogonal routing for a graph.
	/// </summary>
	internal class OrthogonalFlowRouter : IStateReader
	{
		protected Graph2 Graph;
		protected OrthogonalRepresentation Representation;
		/// <summary>
		/// Maps each original edge to the face-to-face arc created for it; the flow on that arc
		/// becomes the edge's bends.
		/// </summary>
		protected IMutablePropertyStore nodePredecessorMap;
		/// <summary>
		/// Maps an edge to the right arc of its spiral pair, which runs from the edge's face to the
		/// helper node of the next edge around the vertex.
		/// </summary>
		protected IMutablePropertyStore leftSpiralUpwardsMap;
		/// <summary>
		/// Maps an edge to the left arc of its spiral pair, which runs from the next edge's face to
		/// this edge's helper node.
		/// </summary>
		protected IMutablePropertyStore leftSpiralDownwardsMap;
		/// <summary>
		/// Maps an edge to the arc from its source's vertex node to its face node; flow on it
		/// raises the edge's angle.
		/// </summary>
		protected IMutablePropertyStore nodePathUpwardsMap;
		/// <summary>
		/// Maps an edge to the arc from its helper node to its vertex node; flow on it lowers the
		/// edge's angle.
		/// </summary>
		protected IMutablePropertyStore nodePathDownwardsMap;
		/// <summary>
		/// Together with mirroredBendMap, this links each spiral arc to its neighbour around the
		/// same vertex, with the ends closed into a cycle; both maps go to the solver.
		/// </summary>
		protected IMutablePropertyStore mirroredReverseBendMap;
		protected IMutablePropertyStore mirroredBendMap;
		/// <summary>
		/// Half the total length of all bend strings, set by SolveFlowNetwork and returned by
		/// GetIndex.
		/// </summary>
		protected int BendCount;
		protected static readonly int? ZeroCost = 0;
		protected static readonly int? OneCost = 1;
		protected static readonly int? ThreeCost = 3;
		protected bool compactionEnabled;
		protected IPathCost solver;
		private bool compactSizes;

		public OrthogonalFlowRouter()
		{
			solver = new global::MinCostFlowSolver();
		}

		public virtual void SetState(OrthogonalRepresentation orthogonal)
		{
			Representation = orthogonal;
			Graph = orthogonal.Graph();
		}

		public virtual bool CompactionEnabled
		{
			get
			{
				return compactionEnabled;
			}
			set
			{
				compactionEnabled = value;
			}
		}

		public virtual bool CompactSizes
		{
			get
			{
				return compactSizes;
			}
			set
			{
				compactSizes = value;
			}
		}

		public virtual IPathCost Solver
		{
			set
			{
				solver = value;
			}
		}

		public virtual int GetIndex()
		{
			return BendCount;
		}

		/// <summary>
		/// Computes the flow into a fresh edge map and lets the representation build its shapes
		/// from it, starting at the graph's first edge with direction Up. The map is then
		/// registered back with the graph.
		/// </summary>
		public virtual void Exit()
		{
			IMutablePropertyStore edgeMap = Graph.CreateEdgeMap();
			ApplyFlow(edgeMap);
			Representation.ComputeShapes(edgeMap, Graph.GetEdgeCursor().Edge, Direction.Up);
			Graph.RegisterEdgeMap(edgeMap);
		}

		public virtual void ApplyFlow(IMutablePropertyStore pathMap)
		{
			Graph2 graphCopyFactory = new Graph2();
			IMutablePropertyStore mirrorPathMap = graphCopyFactory.CreateEdgeMap();
			ObjectList firstCopiedNode = new ObjectList();
			ObjectList lastCopiedNode = new ObjectList();
			IMutableStore mirrorNodeMap = graphCopyFactory.CreateNodeMap();
			Vertex[] context = new Vertex[2];
			// The first list collects arcs paired with their amounts, and the second collects the
			// spiral bundle groups. The returned total supply is the flow the solver must send.
			int flowUnits = BuildFlowNetwork(graphCopyFactory, mirrorPathMap, firstCopiedNode, context, mirrorNodeMap, lastCopiedNode);
			SolveFlowNetwork(graphCopyFactory, flowUnits, mirrorPathMap, context, firstCopiedNode, lastCopiedNode, pathMap, mirrorNodeMap);
			// Rebalancing runs only when CompactSizes is set, and only after the flow's angles are
			// in place.
			if (compactSizes)
			{
				RebalanceAngles(Representation, pathMap);
			}
			graphCopyFactory.RegisterEdgeMap(mirrorPathMap);
			graphCopyFactory.RegisterNodeMap(mirrorNodeMap);
		}

		/// <summary>
		/// Builds the network and returns the total supply leaving S. A vertex with in-degree under
		/// 4 gets a supply arc from S of 4 minus its in-degree, and one above 4 gets a demand arc
		/// to T. An inner face with fewer than 4 edges supplies 4 minus its size, and a larger one
		/// demands its size minus 4. The outer face always demands its size plus 4. For example a
		/// triangle supplies 1, an inner hexagon demands 2, and an outer face with 5 edges demands
		/// 9. Only supplies count toward the result.
		/// </summary>
		protected virtual int BuildFlowNetwork(Graph2 mirrorCopy, IMutablePropertyStore mirrorPathMap, ObjectList lowerBoundList, Vertex[] context, IMutableStore mirrorNodeMap, ObjectList bundleGroups)
		{
			nodePathUpwardsMap = Graph.CreateEdgeMap();
			nodePathDownwardsMap = Graph.CreateEdgeMap();
			nodePredecessorMap = Graph.CreateEdgeMap();
			leftSpiralUpwardsMap = Graph.CreateEdgeMap();
			leftSpiralDownwardsMap = Graph.CreateEdgeMap();
			IMutableStore mirroredNodeMap = Graph.CreateNodeMap();
			// The numbering store is used here to map each face to its mirror face node, which the
			// later loops read back.
			IPropertyWriter mirroredPredecessorMap = Representation.Numbering();
			mirroredBendMap = mirrorCopy.CreateEdgeMap();
			mirroredReverseBendMap = mirrorCopy.CreateEdgeMap();
			context[0] = mirrorCopy.CreateNode();
			mirrorNodeMap.SetObject(context[0], "S");
			context[1] = mirrorCopy.CreateNode();
			mirrorNodeMap.SetObject(context[1], "T");
			int totalSupply = 0;
			INodeCursor nodeCursor = Graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				Vertex nodeCopy = mirrorCopy.CreateNode();
				mirrorNodeMap.SetObject(nodeCopy, "V(" + node + ")");
				mirroredNodeMap.SetObject(node, nodeCopy);
				if (node.InDegree < 4)
				{
					Edge supplyArc = mirrorCopy.CreateEdge(context[0], nodeCopy);
					mirrorPathMap.SetObject(supplyArc, ZeroCost);
					lowerBoundList.Add(new PathBundle(supplyArc, 4 - node.InDegree));
					totalSupply += 4 - node.InDegree;
				}

				if (node.InDegree > 4)
				{
					Edge demandArc = mirrorCopy.CreateEdge(nodeCopy, context[1]);
					mirrorPathMap.SetObject(demandArc, ZeroCost);
					lowerBoundList.Add(new PathBundle(demandArc, node.InDegree - 4));
				}
				nodeCursor.Advance();
			}

			int faceIndex = 0;
			IDescriptor faceCursor = Representation.Faces();
			while (faceCursor.IsValid)
			{
				Face face = faceCursor.GetEntry();
				Vertex faceNode = mirrorCopy.CreateNode();
				mirrorNodeMap.SetObject(faceNode, "F(" + faceIndex++ + ")");
				if (face.GetCursor().Size < 4 && Representation.OuterFace() != face)
				{
					Edge supplyArc = mirrorCopy.CreateEdge(context[0], faceNode);
					mirrorPathMap.SetObject(supplyArc, ZeroCost);
					lowerBoundList.Add(new PathBundle(supplyArc, 4 - face.GetCursor().Size));
					totalSupply += 4 - face.GetCursor().Size;
				}
				if (face.GetCursor().Size > 4 && Representation.OuterFace() != face)
				{
					Edge demandArc = mirrorCopy.CreateEdge(faceNode, context[1]);
					mirrorPathMap.SetObject(demandArc, ZeroCost);
					lowerBoundList.Add(new PathBundle(demandArc, face.GetCursor().Size - 4));
				}
				if (Representation.OuterFace() == face)
				{
					Edge outerArc = mirrorCopy.CreateEdge(faceNode, context[1]);
					mirrorPathMap.SetObject(outerArc, ZeroCost);
					lowerBoundList.Add(new PathBundle(outerArc, face.GetCursor().Size + 4));
				}

				mirroredPredecessorMap.SetValue(face, faceNode);
				faceCursor.Advance();
			}

			// A second pass is needed because each face-to-face arc needs the node of the face
			// across the edge, so every face node must already exist.
			IDescriptor arcFaceCursor = Representation.Faces();
			while (arcFaceCursor.IsValid)
			{
				Face face = arcFaceCursor.GetEntry();
				Vertex faceNode = (Vertex) mirroredPredecessorMap.GetValue(face);
				IEdgeCursor faceEdges = face.GetCursor();
				while (faceEdges.IsValid)
				{
					Edge edge = faceEdges.Edge;
					Vertex sourceCopy = (Vertex) mirroredNodeMap.GetValue(edge.Source);
					// A vertex-to-face arc is added only where the edge's source has out-degree 4
					// or less. Convex sources pair it with 0 and the others with 3.
					if (edge.Source.OutDegree <= 4)
					{
						Edge vertexArc = mirrorCopy.CreateEdge(sourceCopy, faceNode);
						mirrorPathMap.SetObject(vertexArc, ZeroCost);
						if (Representation.IsConvex(edge.Source))
						{
							lowerBoundList.Add(new PathBundle(vertexArc, 0));
						}
						else
						{
							lowerBoundList.Add(new PathBundle(vertexArc, 3));
						}
						nodePathUpwardsMap.SetObject(edge, vertexArc);
					}

					Face acrossFace = Representation.FaceOf(Representation.OppositeEdge(edge));
					Vertex acrossFaceNode = (Vertex) mirroredPredecessorMap.GetValue(acrossFace);
					// Adds one cost-1 arc per directed edge, from this face to the face across it,
					// paired with 10000.
					Edge faceArc = mirrorCopy.CreateEdge(faceNode, acrossFaceNode);
					mirrorPathMap.SetObject(faceArc, OneCost);
					nodePredecessorMap.SetObject(edge, faceArc);
					lowerBoundList.Add(new PathBundle(faceArc, 10000));
					faceEdges.Advance();
				}
				arcFaceCursor.Advance();
			}

			IMutablePropertyStore edgeMap = Graph.CreateEdgeMap();
			INodeCursor spiralNodeCursor = Graph.GetNodeCursor();
			while (spiralNodeCursor.IsValid)
			{
				Vertex node = spiralNodeCursor.Node;
				// Helper nodes and spiral arcs are built only for non-convex vertices. When
				// compaction is enabled, they are also limited to vertices with in-degree above 4.
				if (!Representation.IsConvex(node) && ((!compactionEnabled || node.InDegree > 4)))
				{
					Vertex nodeCopy = (Vertex) mirroredNodeMap.GetValue(node);
					IEdgeCursor outEdges = node.EnumerateInEdgeList();
					while (outEdges.IsValid)
					{
						Vertex helperNode = mirrorCopy.CreateNode();
						mirrorNodeMap.SetObject(helperNode, "H(" + node + "," + mirrorNodeMap.GetValue(mirroredPredecessorMap.GetValue(Representation.FaceOf(outEdges.Edge))) + ")");
						edgeMap.SetObject(outEdges.Edge, helperNode);
						Edge helperArc = mirrorCopy.CreateEdge(helperNode, nodeCopy);
						mirrorPathMap.SetObject(helperArc, ZeroCost);
						lowerBoundList.Add(new PathBundle(helperArc, 1));
						nodePathDownwardsMap.SetObject(outEdges.Edge, helperArc);
						outEdges.Advance();
					}

					// The cursor is rewound and walked cyclically around the vertex, pairing each
					// edge with the next one.
					outEdges.Initialize();
					Edge nextEdge = outEdges.Edge;
					Edge prevEdge = null;
					Edge lastLeftArc = null;
					Edge lastRightArc = null;
					Edge firstLeftArc = null;
					Edge firstRightArc = null;
					ObjectList bundles = new ObjectList();
					for (int i = 0; i < node.OutDegree; i++)
					{
						outEdges.MoveForwardWrap();
						prevEdge = nextEdge;
						nextEdge = outEdges.Edge;
						Face nextFace = Representation.FaceOf(nextEdge);
						Face prevFace = Representation.FaceOf(prevEdge);
						Vertex leftNode = mirrorCopy.CreateNode();
						Vertex rightNode = mirrorCopy.CreateNode();
						mirrorNodeMap.SetObject(leftNode, "NC-L (" + prevEdge.Target + "," + node + ")");
						mirrorNodeMap.SetObject(rightNode, "NC-R (" + prevEdge.Target + "," + node + ")");
						// The left arc runs from the next edge's face to the previous edge's
						// helper, and the right arc from the previous edge's face to the next
						// edge's helper; both cost 1.
						Edge leftArc = mirrorCopy.CreateEdge((Vertex) mirroredPredecessorMap.GetValue(nextFace), (Vertex) edgeMap.GetValue(prevEdge));
						mirrorPathMap.SetObject(leftArc, OneCost);
						leftSpiralDownwardsMap.SetObject(prevEdge, leftArc);
						Edge rightArc = mirrorCopy.CreateEdge((Vertex) mirroredPredecessorMap.GetValue(prevFace), (Vertex) edgeMap.GetValue(nextEdge));
						mirrorPathMap.SetObject(rightArc, OneCost);
						leftSpiralUpwardsMap.SetObject(prevEdge, rightArc);
						// Consecutive left arcs are linked forward in mirroredBendMap and backward
						// in the reverse map, and right arcs the other way round.
						if (lastLeftArc != null)
						{
							mirroredReverseBendMap.SetObject(leftArc, lastLeftArc);
							mirroredBendMap.SetObject(lastLeftArc, leftArc);
						}

						if (lastRightArc != null)
						{
							mirroredBendMap.SetObject(rightArc, lastRightArc);
							mirroredReverseBendMap.SetObject(lastRightArc, rightArc);
						}

						lastRightArc = rightArc;
						lastLeftArc = leftArc;
						if (firstRightArc == null)
						{
							firstRightArc = lastRightArc;
						}

						if (firstLeftArc == null)
						{
							firstLeftArc = lastLeftArc;
						}

						// Each pair of left and right arcs forms one bundle with value 1, which is
						// also kept in the vertex's group for the solver.
						PathBundle bundle = new PathBundle(1);
						bundle.Append(rightArc);
						bundle.Append(leftArc);
						lowerBoundList.Add(bundle);
						bundles.Add(bundle);
					}
					bundleGroups.Add(bundles);
					mirroredReverseBendMap.SetObject(firstLeftArc, lastLeftArc);
					mirroredBendMap.SetObject(lastLeftArc, firstLeftArc);
					mirroredBendMap.SetObject(firstRightArc, lastRightArc);
					mirroredReverseBendMap.SetObject(lastRightArc, firstRightArc);
				}
				spiralNodeCursor.Advance();
			}
			Graph.RegisterEdgeMap(edgeMap);
			Graph.RegisterNodeMap(mirroredNodeMap);
			return totalSupply;
		}

		/// <summary>
		/// Runs the solver from S to T and turns the resulting flow into bends and angles. For each
		/// edge, it builds a string with one '&lt;' or '&gt;' per flow unit on the spiral and face
		/// arcs of the edge and of its opposite, and stores it in augmentedPathMap. Returns the
		/// solver's cost.
		/// </summary>
		protected virtual double SolveFlowNetwork(Graph2 mirrorCopy, int flowUnits, IMutablePropertyStore mirrorPathMap, Vertex[] context, ObjectList lowerBoundList, ObjectList bundleGroups, IMutablePropertyStore augmentedPathMap, IMutableStore helperNodeMap)
		{
			PausableTimer simpleClock = new PausableTimer();
			IMutablePropertyStore flowMap = mirrorCopy.CreateEdgeMap();
			double cost = solver.ComputeCost(mirrorCopy, context[0], context[1], mirrorPathMap, flowMap, flowUnits, lowerBoundList, bundleGroups, mirroredReverseBendMap, mirroredBendMap);
			Logger.TraceLine(this, "---> Solving Network took " + simpleClock);
			simpleClock.Reset();
			StringBuilder shape = new StringBuilder(12);
			BendCount = 0;
			IEdgeCursor edges = Graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				Edge opposite = Representation.OppositeEdge(edge);
				shape.Length = 0;
				object downArc = leftSpiralDownwardsMap.GetValue(edge);
				int downFlow = downArc != null ? flowMap.GetIntValue(downArc) : 0;
				object upArc = leftSpiralUpwardsMap.GetValue(edge);
				int upFlow = upArc != null ? flowMap.GetIntValue(upArc) : 0;
				// The order is: the edge's own spiral arcs, then the face arcs (opposite side as
				// '>', own side as '<'), then the opposite's spiral arcs with the symbols swapped.
				// For example, flow 1 on the opposite face arc and 2 on the own face arc, with no
				// spiral flow, gives "><<".
				AppendRepeated(shape, upFlow, '<');
				AppendRepeated(shape, downFlow, '>');
				int ownFaceFlow = flowMap.GetIntValue(nodePredecessorMap.GetValue(edge));
				int oppositeFaceFlow = flowMap.GetIntValue(nodePredecessorMap.GetValue(opposite));
				AppendRepeated(shape, oppositeFaceFlow, '>');
				AppendRepeated(shape, ownFaceFlow, '<');
				object oppositeDownArc = leftSpiralDownwardsMap.GetValue(opposite);
				int oppositeDownFlow = oppositeDownArc != null ? flowMap.GetIntValue(oppositeDownArc) : 0;
				object oppositeUpArc = leftSpiralUpwardsMap.GetValue(opposite);
				int oppositeUpFlow = oppositeUpArc != null ? flowMap.GetIntValue(oppositeUpArc) : 0;
				AppendRepeated(shape, oppositeDownFlow, '<');
				AppendRepeated(shape, oppositeUpFlow, '>');
				// An edge's string also covers its opposite's arcs, so each bend is counted from
				// both directions and the sum is halved below.
				BendCount += shape.Length;
				augmentedPathMap.SetObject(edge, shape.ToString());

				object vertexArc = nodePathUpwardsMap.GetValue(edge);
				int vertexFlow = vertexArc != null ? flowMap.GetIntValue(vertexArc) : 0;
				object helperArc = nodePathDownwardsMap.GetValue(edge);
				int helperFlow = helperArc != null ? flowMap.GetIntValue(helperArc) : 0;
				// A missing arc counts as 0 flow; for example, vertex flow 1 and helper flow 0
				// give an angle of 2.
				Representation.SetAngle(edge, vertexFlow - helperFlow + 1);
				edges.Advance();
			}

			Logger.TraceLineAtLevel(this, 1, "Number of bends: " + (BendCount / 2));
			BendCount /= 2;
			Logger.TraceLineAtLevel(this, 3, "---> Parsing Network solution took " + simpleClock);
			Graph.RegisterEdgeMap(nodePathUpwardsMap);
			Graph.RegisterEdgeMap(nodePathDownwardsMap);
			Graph.RegisterEdgeMap(nodePredecessorMap);
			Graph.RegisterEdgeMap(leftSpiralUpwardsMap);
			Graph.RegisterEdgeMap(leftSpiralDownwardsMap);
			return cost;
		}

		/// <summary>
		/// Evens out angles along runs of face edges that border the same neighbouring face and
		/// carry no bends. A face is examined only if it has more than 4 edges and a degree-4
		/// vertex, or has any degree-6 vertex. The walk starts at the chosen start edge when there
		/// is one. An edge joins a run while its angle is 1 to 3, its bend string is empty and,
		/// after the first edge, its source has degree 4 or 6. Each finished run goes to
		/// AdjustAngle with the summed deviations from 2 of its later edges.
		/// </summary>
		protected virtual void RebalanceAngles(OrthogonalRepresentation orthogonal, IMutablePropertyStore pathMap)
		{
			IDescriptor faceCursor = orthogonal.Faces();
			while (faceCursor.IsValid)
			{
				Edge startEdge = null;
				Face face = faceCursor.GetEntry();
				IEdgeCursor faceEdges = face.GetCursor();
				int degreeFourCount = 0;
				int degreeSixCount = 0;
				int edgeCount = 0;
				int maxDegree = 0;
				while (faceEdges.IsValid)
				{
					Edge edge = faceEdges.Edge;
					if (edge.Source.Degree == 4)
					{
						degreeFourCount++;
					}
					else if (edge.Source.Degree == 6)
					{
						degreeSixCount++;
						if (startEdge == null)
						{
							startEdge = edge;
							maxDegree = 6;
						}
					}
					else if (edge.Source.Degree > maxDegree)
					{
						// A source whose degree is neither 4 nor 6 replaces the start edge
						// whenever its degree is higher than any seen so far, even after a
						// degree-6 start was chosen.
						startEdge = edge;
						maxDegree = edge.Source.Degree;
					}

					edgeCount++;
					faceEdges.Advance();
				}

				if ((edgeCount > 4 && degreeFourCount > 0) || degreeSixCount > 0)
				{
					Edge[] run = new Edge[edgeCount];
					int runLength = 0;
					int flowUnits = 0;
					Face runFace = null;
					IEdgeCursor cardinality = face.GetCursor();
					if (startEdge != null)
					{
						while (cardinality.Edge != startEdge)
						{
							cardinality.MoveForwardWrap();
						}
					}

					// Steps back one edge so runFace starts as the face across the edge that
					// precedes the run.
					cardinality.MoveBackwardWrap();
					Edge previousEdge = cardinality.Edge;
					runFace = orthogonal.FaceOf(orthogonal.OppositeEdge(previousEdge));
					cardinality.MoveForwardWrap();
					for (int i = 0; i < edgeCount; i++)
					{
						Edge current = cardinality.Edge;
						int degree = current.Source.Degree;
						Face acrossFace = orthogonal.FaceOf(orthogonal.OppositeEdge(current));
						object bends = pathMap.GetValue(current);
						bool hasBends = bends is string && ((string) bends).Length > 0;
						// Deviation is the angle minus 2, so only angles 1, 2 and 3 keep an edge
						// usable in a run.
						int deviation = orthogonal.GetAngle(current) - 2;
						bool isExtreme = deviation < -1 || deviation > 1;
						if (acrossFace != runFace || hasBends || isExtreme)
						{
							if (runLength > 0)
							{
								AdjustAngle(pathMap, run, runLength, flowUnits, face, runFace);
							}

							runLength = 0;
							flowUnits = 0;
							runFace = acrossFace;
						}
						// An edge that fails these tests ends the current run and does not start a
						// new one.
						if (!isExtreme && (runLength == 0 || degree == 4 || degree == 6) && !hasBends)
						{
							if (runLength > 0)
							{
								// The first edge of a run adds nothing; for example, later angles
								// 3 and 1 add 1 and -1, leaving flowUnits at 0.
								flowUnits += deviation;
							}
							run[runLength++] = current;
						}
						else
						{
							if (runLength > 0)
							{
								AdjustAngle(pathMap, run, runLength, flowUnits, face, runFace);
							}

							runLength = 0;
							flowUnits = 0;
							runFace = acrossFace;
						}
						previousEdge = current;
						cardinality.MoveForwardWrap();
					}
					if (runLength > 0)
					{
						AdjustAngle(pathMap, run, runLength, flowUnits, face, runFace);
					}
				}
				faceCursor.Advance();
			}

			INodeCursor nodeCursor = Graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				// A degree-4 vertex whose first and last out-edges lie in the same face gets both
				// of those angles reset to 2.
				if (node.Degree == 4)
				{
					Edge firstEdge = node.FirstOutEdge;
					Edge lastEdge = node.LastOutEdge;
					if (orthogonal.FaceOf(firstEdge) == orthogonal.FaceOf(lastEdge))
					{
						orthogonal.SetAngle(firstEdge, 2);
						orthogonal.SetAngle(lastEdge, 2);
					}
				}
				nodeCursor.Advance();
			}

		}

		/// <summary>
		/// Moves a run's accumulated deviation onto its ends and interior vertices, keeping each
		/// vertex's angle sum unchanged. It first trades angle between the first edge and the edge
		/// before it, then between the last edge's opposite and the target's edge in sharedFace.
		/// Interior edges get 1 while flowUnits is negative, 3 at degree-4 sources while it is
		/// positive, and 2 otherwise, with the difference taken from the preceding edge. Throws
		/// InvalidOperationException on a face mismatch, on an angle that cannot be assigned, or if
		/// flowUnits is not 0 at the end.
		/// </summary>
		private void AdjustAngle(IMutablePropertyStore pathMap, Edge[] edge, int pathLength, int flowUnits, Face sharedFace, Face @out)
		{
			if (pathLength <= 1)
			{
				return;
			}
			Edge firstEdge = edge[0];
			Edge beforeFirst = (firstEdge.PrevOutEdge == null) ? firstEdge.Source.LastOutEdge : firstEdge.PrevOutEdge;
			// At a degree-6 source the edge just before may lie in another face, so one more step
			// back is tried.
			if (Representation.FaceOf(beforeFirst) != @out && firstEdge.Source.Degree == 6)
			{
				beforeFirst = ((beforeFirst.PrevOutEdge == null) ? beforeFirst.Source.LastOutEdge : beforeFirst.PrevOutEdge);
			}
			if (Representation.FaceOf(beforeFirst) == @out)
			{
				// Each step moves one unit and keeps both angles within 1 to 3; for example,
				// flowUnits -1 with angles 2 and 2 leaves the first edge at 1 and beforeFirst at
				// 3.
				while (flowUnits < 0)
				{
					if (Representation.GetAngle(firstEdge) > 1 && Representation.GetAngle(beforeFirst) < 3)
					{
						flowUnits++;
						Representation.SetAngle(firstEdge, Representation.GetAngle(firstEdge) - 1);
						Representation.SetAngle(beforeFirst, Representation.GetAngle(beforeFirst) + 1);
					}
					else
					{
						break;
					}
				}
				while (flowUnits > 0)
				{
					if (Representation.GetAngle(beforeFirst) > 1 && Representation.GetAngle(firstEdge) < 3)
					{
						flowUnits--;
						Representation.SetAngle(firstEdge, Representation.GetAngle(firstEdge) + 1);
						Representation.SetAngle(beforeFirst, Representation.GetAngle(beforeFirst) - 1);
					}
					else
					{
						break;
					}
				}
			}
			Edge lastEdge = edge[pathLength - 1];
			Vertex target = lastEdge.Target;
			Edge oppositeEdge = Representation.OppositeEdge(lastEdge);
			// sharedEdge is the first out-edge of the run's last target that lies in sharedFace.
			Edge sharedEdge = target.FirstOutEdge;
			while (Representation.FaceOf(sharedEdge) != sharedFace)
			{
				sharedEdge = sharedEdge.NextOutEdge;
			}
			if (sharedEdge != lastEdge && Representation.FaceOf(oppositeEdge) == @out)
			{
				while (flowUnits < 0)
				{
					if (Representation.GetAngle(sharedEdge) > 1 && Representation.GetAngle(oppositeEdge) < 3)
					{
						flowUnits++;
						Representation.SetAngle(sharedEdge, Representation.GetAngle(sharedEdge) - 1);
						Representation.SetAngle(oppositeEdge, Representation.GetAngle(oppositeEdge) + 1);
					}
					else
					{
						break;
					}
				}
				while (flowUnits > 0)
				{
					if (Representation.GetAngle(oppositeEdge) > 1 && Representation.GetAngle(sharedEdge) < 3)
					{
						flowUnits--;
						Representation.SetAngle(sharedEdge, Representation.GetAngle(sharedEdge) + 1);
						Representation.SetAngle(oppositeEdge, Representation.GetAngle(oppositeEdge) - 1);
					}
					else
					{
						break;
					}
				}
			}
			for (int i = 1; i < pathLength; i++)
			{
				Vertex source = edge[i].Source;
				Edge pathEdge = edge[i];
				Edge previousEdge = (pathEdge.PrevOutEdge == null) ? source.LastOutEdge : pathEdge.PrevOutEdge;
				if (Representation.FaceOf(previousEdge) != @out)
				{
					throw new InvalidOperationException("Wrong face!");
				}
				int angle = Representation.GetAngle(pathEdge);
				int newAngle;
				// Example: flowUnits -1 and an angle of 2 give newAngle 1 and delta -1, so a
				// previous angle of 2 becomes 3 and the vertex's sum is unchanged.
				if (flowUnits < 0)
				{
					flowUnits++;
					newAngle = 1;
				}
				else if (flowUnits > 0)
				{
					if (source.Degree == 4)
					{
						flowUnits--;
						newAngle = 3;
					}
					else
					{
						newAngle = 2;
					}
				}
				else
				{
					newAngle = 2;
				}
				int delta = newAngle - angle;
				if (delta != 0)
				{
					int previousAngle = Representation.GetAngle(previousEdge);
					// The previous edge's angle must stay within 1 to 3; otherwise only a degree-6
					// source may try the edge one further step back.
					if (previousAngle - delta < 4 && previousAngle - delta >= 1)
					{
						Representation.SetAngle(previousEdge, previousAngle - delta);
						Representation.SetAngle(pathEdge, angle + delta);
					}
					else
					{
						if (source.Degree != 6)
						{
							throw new InvalidOperationException("Incompatible degree!");
						}
						previousEdge = ((previousEdge.PrevOutEdge == null) ? source.LastOutEdge : previousEdge.PrevOutEdge);
						if (Representation.FaceOf(previousEdge) != @out)
						{
							throw new InvalidOperationException("Wrong face!");
						}
						previousAngle = Representation.GetAngle(previousEdge);
						if (previousAngle - delta < 1 || previousAngle - delta >= 4)
						{
							throw new InvalidOperationException("Could not assign new angle!");
						}
						Representation.SetAngle(previousEdge, previousAngle - delta);
						Representation.SetAngle(pathEdge, angle + delta);
					}
				}
			}
			if (flowUnits != 0)
			{
				throw new InvalidOperationException("Could not compensate directions changes.");
			}
		}

		protected static void AppendRepeated(StringBuilder stringBuilder, int count, char appendString)
		{
			for (int i = 0; i < count; i++)
			{
				stringBuilder.Append(appendString);
			}
		}
	}
}
