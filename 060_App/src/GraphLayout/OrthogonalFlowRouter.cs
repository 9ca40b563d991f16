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
		protected IMutablePropertyStore nodePredecessorMap;
		protected IMutablePropertyStore leftSpiralUpwardsMap;
		protected IMutablePropertyStore leftSpiralDownwardsMap;
		protected IMutablePropertyStore nodePathUpwardsMap;
		protected IMutablePropertyStore nodePathDownwardsMap;
		protected IMutablePropertyStore mirroredReverseBendMap;
		protected IMutablePropertyStore mirroredBendMap;
		protected int BendCount;
		/// <summary>
		/// Arc costs are boxed ints because the path map stores objects.
		/// </summary>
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
		/// Builds the bend strings, then lets the representation derive edge shapes starting from
		/// the first edge, taken as pointing up.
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
			// The flow network lives in a separate graph. Its node map holds only labels such as
			// "S", "T", "V(..)" and "F(..)" for tracing.
			int num = BuildFlowNetwork(graphCopyFactory, mirrorPathMap, firstCopiedNode, context, mirrorNodeMap, lastCopiedNode);
			SolveFlowNetwork(graphCopyFactory, num, mirrorPathMap, context, firstCopiedNode, lastCopiedNode, pathMap, mirrorNodeMap);
			// Angle rebalancing runs only after the solver has written angles and bend strings.
			if (compactSizes)
			{
				RebalanceAngles(Representation, pathMap);
			}
			graphCopyFactory.RegisterEdgeMap(mirrorPathMap);
			graphCopyFactory.RegisterNodeMap(mirrorNodeMap);
		}

		/// <summary>
		/// Builds the angle/bend network. Vertices with fewer than four incident in-edges supply
		/// the difference; vertices with more demand the excess. Returns the total supply, which is
		/// used as the number of flow units.
		/// </summary>
		protected virtual int BuildFlowNetwork(Graph2 mirrorCopy, IMutablePropertyStore mirrorPathMap, ObjectList lowerBoundList, Vertex[] context, IMutableStore mirrorNodeMap, ObjectList bundleGroups)
		{
			nodePathUpwardsMap = Graph.CreateEdgeMap();
			nodePathDownwardsMap = Graph.CreateEdgeMap();
			nodePredecessorMap = Graph.CreateEdgeMap();
			leftSpiralUpwardsMap = Graph.CreateEdgeMap();
			leftSpiralDownwardsMap = Graph.CreateEdgeMap();
			IMutableStore mirroredNodeMap = Graph.CreateNodeMap();
			IPropertyWriter mirroredPredecessorMap = Representation.Numbering();
			mirroredBendMap = mirrorCopy.CreateEdgeMap();
			mirroredReverseBendMap = mirrorCopy.CreateEdgeMap();
			context[0] = mirrorCopy.CreateNode();
			mirrorNodeMap.SetObject(context[0], "S");
			context[1] = mirrorCopy.CreateNode();
			mirrorNodeMap.SetObject(context[1], "T");
			int num = 0;
			INodeCursor nodeCursor = Graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				Vertex nodeCopy = mirrorCopy.CreateNode();
				mirrorNodeMap.SetObject(nodeCopy, "V(" + node + ")");
				mirroredNodeMap.SetObject(node, nodeCopy);
				// In-degree is compared with 4 because the code treats four as the number of
				// right-angle units around a vertex. A vertex with in-degree 2 supplies 2 units.
				if (node.InDegree < 4)
				{
					Edge supplyArc = mirrorCopy.CreateEdge(context[0], nodeCopy);
					mirrorPathMap.SetObject(supplyArc, ZeroCost);
					lowerBoundList.Add(new PathBundle(supplyArc, 4 - node.InDegree));
					num += 4 - node.InDegree;
				}

				if (node.InDegree > 4)
				{
					Edge demandArc = mirrorCopy.CreateEdge(nodeCopy, context[1]);
					mirrorPathMap.SetObject(demandArc, ZeroCost);
					lowerBoundList.Add(new PathBundle(demandArc, node.InDegree - 4));
				}
				nodeCursor.Advance();
			}

			int num2 = 0;
			IDescriptor faceCursor = Representation.Faces();
			while (faceCursor.IsValid)
			{
				Face face = faceCursor.GetEntry();
				Vertex faceNode = mirrorCopy.CreateNode();
				mirrorNodeMap.SetObject(faceNode, "F(" + num2++ + ")");
				// An inner face with fewer than four edges supplies the difference; one with more
				// demands the excess. A triangle supplies 1, and a hexagon demands 2.
				if (face.GetCursor().Size < 4 && Representation.OuterFace() != face)
				{
					Edge supplyArc = mirrorCopy.CreateEdge(context[0], faceNode);
					mirrorPathMap.SetObject(supplyArc, ZeroCost);
					lowerBoundList.Add(new PathBundle(supplyArc, 4 - face.GetCursor().Size));
					num += 4 - face.GetCursor().Size;
				}
				if (face.GetCursor().Size > 4 && Representation.OuterFace() != face)
				{
					Edge demandArc = mirrorCopy.CreateEdge(faceNode, context[1]);
					mirrorPathMap.SetObject(demandArc, ZeroCost);
					lowerBoundList.Add(new PathBundle(demandArc, face.GetCursor().Size - 4));
				}
				// The outer face always demands its edge count plus four, so an outer face of 6
				// edges demands 10.
				if (Representation.OuterFace() == face)
				{
					Edge outerArc = mirrorCopy.CreateEdge(faceNode, context[1]);
					mirrorPathMap.SetObject(outerArc, ZeroCost);
					lowerBoundList.Add(new PathBundle(outerArc, face.GetCursor().Size + 4));
				}

				mirroredPredecessorMap.SetValue(face, faceNode);
				faceCursor.Advance();
			}

			IDescriptor faceCursor2 = Representation.Faces();
			while (faceCursor2.IsValid)
			{
				Face face2 = faceCursor2.GetEntry();
				Vertex faceNode2 = (Vertex) mirroredPredecessorMap.GetValue(face2);
				IEdgeCursor faceEdges = face2.GetCursor();
				while (faceEdges.IsValid)
				{
					Edge edge = faceEdges.Edge;
					Vertex sourceCopy = (Vertex) mirroredNodeMap.GetValue(edge.Source);
					// Vertex-to-face arcs exist only for sources with out-degree at most 4. Their
					// lower bound is 0 for convex vertices and 3 otherwise.
					if (edge.Source.OutDegree <= 4)
					{
						Edge vertexArc = mirrorCopy.CreateEdge(sourceCopy, faceNode2);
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

					Face face3 = Representation.FaceOf(Representation.OppositeEdge(edge));
					Vertex faceNode3 = (Vertex) mirroredPredecessorMap.GetValue(face3);
					// Each face edge yields one face-to-face arc of cost 1 toward the face across
					// the edge. Flow on it becomes bends, which is why those arcs are the only
					// costed ones here.
					Edge faceArc = mirrorCopy.CreateEdge(faceNode2, faceNode3);
					mirrorPathMap.SetObject(faceArc, OneCost);
					nodePredecessorMap.SetObject(edge, faceArc);
					lowerBoundList.Add(new PathBundle(faceArc, 10000));
					faceEdges.Advance();
				}
				faceCursor2.Advance();
			}

			IMutablePropertyStore edgeMap = Graph.CreateEdgeMap();
			INodeCursor nodeCursor2 = Graph.GetNodeCursor();
			while (nodeCursor2.IsValid)
			{
				Vertex node2 = nodeCursor2.Node;
				// Non-convex vertices get helper nodes and spiral arcs. With compaction on, this
				// happens only when the in-degree also exceeds 4.
				if (!Representation.IsConvex(node2) && ((!compactionEnabled || node2.InDegree > 4)))
				{
					Vertex nodeCopy2 = (Vertex) mirroredNodeMap.GetValue(node2);
					IEdgeCursor outEdges = node2.EnumerateInEdgeList();
					while (outEdges.IsValid)
					{
						Vertex helperNode = mirrorCopy.CreateNode();
						mirrorNodeMap.SetObject(helperNode, "H(" + node2 + "," + mirrorNodeMap.GetValue(mirroredPredecessorMap.GetValue(Representation.FaceOf(outEdges.Edge))) + ")");
						edgeMap.SetObject(outEdges.Edge, helperNode);
						Edge helperArc = mirrorCopy.CreateEdge(helperNode, nodeCopy2);
						mirrorPathMap.SetObject(helperArc, ZeroCost);
						lowerBoundList.Add(new PathBundle(helperArc, 1));
						nodePathDownwardsMap.SetObject(outEdges.Edge, helperArc);
						outEdges.Advance();
					}

					// The cursor is rewound after the helper pass so the second pass walks the
					// same edges cyclically from the start.
					outEdges.Initialize();
					Edge nextEdge = outEdges.Edge;
					Edge prevEdge = null;
					Edge lastLeftArc = null;
					Edge lastRightArc = null;
					Edge firstLeftArc = null;
					Edge firstRightArc = null;
					ObjectList bundles = new ObjectList();
					// The loop runs OutDegree times but steps over the in-edge list. Each step
					// pairs an edge with the one before it in cyclic order.
					for (int num5 = 0; num5 < node2.OutDegree; num5++)
					{
						outEdges.MoveForwardWrap();
						prevEdge = nextEdge;
						nextEdge = outEdges.Edge;
						Face face4 = Representation.FaceOf(nextEdge);
						Face face5 = Representation.FaceOf(prevEdge);
						Vertex leftNode = mirrorCopy.CreateNode();
						Vertex rightNode = mirrorCopy.CreateNode();
						mirrorNodeMap.SetObject(leftNode, "NC-L (" + prevEdge.Target + "," + node2 + ")");
						mirrorNodeMap.SetObject(rightNode, "NC-R (" + prevEdge.Target + "," + node2 + ")");
						Edge leftArc = mirrorCopy.CreateEdge((Vertex) mirroredPredecessorMap.GetValue(face4), (Vertex) edgeMap.GetValue(prevEdge));
						mirrorPathMap.SetObject(leftArc, OneCost);
						leftSpiralDownwardsMap.SetObject(prevEdge, leftArc);
						Edge rightArc = mirrorCopy.CreateEdge((Vertex) mirroredPredecessorMap.GetValue(face5), (Vertex) edgeMap.GetValue(nextEdge));
						mirrorPathMap.SetObject(rightArc, OneCost);
						leftSpiralUpwardsMap.SetObject(prevEdge, rightArc);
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

						// Each left/right arc pair forms one bundle with bound 1. The bundles of
						// one vertex are also collected together, so the solver can treat them as
						// a group.
						PathBundle bundle = new PathBundle(1);
						bundle.Append(rightArc);
						bundle.Append(leftArc);
						lowerBoundList.Add(bundle);
						bundles.Add(bundle);
					}
					bundleGroups.Add(bundles);
					// Closes the chains of neighbouring arcs into rings, linking the last arc back
					// to the first in both directions.
					mirroredReverseBendMap.SetObject(firstLeftArc, lastLeftArc);
					mirroredBendMap.SetObject(lastLeftArc, firstLeftArc);
					mirroredBendMap.SetObject(firstRightArc, lastRightArc);
					mirroredReverseBendMap.SetObject(lastRightArc, firstRightArc);
				}
				nodeCursor2.Advance();
			}
			Graph.RegisterEdgeMap(edgeMap);
			Graph.RegisterNodeMap(mirroredNodeMap);
			return num;
		}

		/// <summary>
		/// Runs the solver, then reads the flow back. Each edge gets a bend string, and the angle
		/// at its source is set from the vertex arcs.
		/// </summary>
		protected virtual double SolveFlowNetwork(Graph2 mirrorCopy, int flowUnits, IMutablePropertyStore mirrorPathMap, Vertex[] context, ObjectList lowerBoundList, ObjectList bundleGroups, IMutablePropertyStore augmentedPathMap, IMutableStore helperNodeMap)
		{
			PausableTimer simpleClock = new PausableTimer();
			IMutablePropertyStore flowMap = mirrorCopy.CreateEdgeMap();
			double num = -1.0;
			num = solver.ComputeCost(mirrorCopy, context[0], context[1], mirrorPathMap, flowMap, flowUnits, lowerBoundList, bundleGroups, mirroredReverseBendMap, mirroredBendMap);
			Logger.TraceLine(this, "---> Solving Network took " + simpleClock);
			simpleClock.Reset();
			StringBuilder shape = new StringBuilder(12);
			BendCount = 0;
			IEdgeCursor edges = Graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				Edge opposite = Representation.OppositeEdge(edge);
				// The builder is reused for every edge, so it is cleared first. Spiral maps may
				// have no entry for an edge, and a missing entry counts as zero flow.
				shape.Length = 0;
				object obj = leftSpiralDownwardsMap.GetValue(edge);
				int value = obj != null ? flowMap.GetIntValue(obj) : 0;
				object obj2 = leftSpiralUpwardsMap.GetValue(edge);
				int value1 = obj2 != null ? flowMap.GetIntValue(obj2) : 0;
				AppendRepeated(shape, value1, '<');
				AppendRepeated(shape, value, '>');
				int @int = flowMap.GetIntValue(nodePredecessorMap.GetValue(edge));
				int int2 = flowMap.GetIntValue(nodePredecessorMap.GetValue(opposite));
				// The face-arc flow across the opposite edge is written as '>' and the flow on
				// this edge's own arc as '<'. The order of the segments fixes how the bends read
				// along the edge.
				AppendRepeated(shape, int2, '>');
				AppendRepeated(shape, @int, '<');
				object obj3 = leftSpiralDownwardsMap.GetValue(opposite);
				int value2 = obj3 != null ? flowMap.GetIntValue(obj3) : 0;
				object obj4 = leftSpiralUpwardsMap.GetValue(opposite);
				int value3 = obj4 != null ? flowMap.GetIntValue(obj4) : 0;
				AppendRepeated(shape, value2, '<');
				AppendRepeated(shape, value3, '>');
				// Every bend is counted once from each side of an edge, so the total is halved
				// after the loop.
				BendCount += shape.Length;
				augmentedPathMap.SetObject(edge, shape.ToString());

				object obj5 = nodePathUpwardsMap.GetValue(edge);
				int num4 = obj5 != null ? flowMap.GetIntValue(obj5) : 0;
				object obj6 = nodePathDownwardsMap.GetValue(edge);
				int num5 = obj6 != null ? flowMap.GetIntValue(obj6) : 0;
				// The angle is one plus the upward vertex flow minus the downward helper flow.
				// Upward flow of 2 with downward flow of 1 gives 2.
				Representation.SetAngle(edge, num4 - num5 + 1);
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
			return num;
		}

		/// <summary>
		/// Smooths runs of consecutive bend-free edges along a face. The start is a vertex of
		/// degree 6 or the highest degree found; faces without such runs are left as they are.
		/// </summary>
		protected virtual void RebalanceAngles(OrthogonalRepresentation orthogonal, IMutablePropertyStore pathMap)
		{
			IDescriptor faceCursor = orthogonal.Faces();
			while (faceCursor.IsValid)
			{
				Edge startEdge = null;
				Face face = faceCursor.GetEntry();
				IEdgeCursor faceEdges = face.GetCursor();
				int num = 0;
				int num2 = 0;
				int num3 = 0;
				int num4 = 0;
				while (faceEdges.IsValid)
				{
					Edge edge = faceEdges.Edge;
					if (edge.Source.Degree == 4)
					{
						num++;
					}
					else if (edge.Source.Degree == 6)
					{
						num2++;
						if (startEdge == null)
						{
							startEdge = edge;
							num4 = 6;
						}
					}
					else if (edge.Source.Degree > num4)
					{
						startEdge = edge;
						num4 = edge.Source.Degree;
					}

					num3++;
					faceEdges.Advance();
				}

				// Rebalancing is done only for faces with more than four edges that include a
				// degree-4 source, or for faces with any degree-6 source.
				if ((num3 > 4 && num > 0) || num2 > 0)
				{
					Edge[] array = new Edge[num3];
					int num5 = 0;
					int flowUnits = 0;
					Face face2 = null;
					IEdgeCursor cardinality = face.GetCursor();
					if (startEdge != null)
					{
						while (cardinality.Edge != startEdge)
						{
							cardinality.MoveForwardWrap();
						}
					}

					// Steps back one edge so face2 starts as the face across the edge that
					// precedes the run.
					cardinality.MoveBackwardWrap();
					Edge edge2 = cardinality.Edge;
					face2 = orthogonal.FaceOf(orthogonal.OppositeEdge(edge2));
					cardinality.MoveForwardWrap();
					for (int num6 = 0; num6 < num3; num6++)
					{
						Edge current = cardinality.Edge;
						int num7 = current.Source.Degree;
						Face face3 = orthogonal.FaceOf(orthogonal.OppositeEdge(current));
						object obj = pathMap.GetValue(current);
						bool hasBends = obj is string && ((string) obj).Length > 0;
						int num8 = orthogonal.GetAngle(current) - 2;
						// The angle minus 2 gives the deviation from straight; anything beyond ±1
						// ends the current run.
						bool flag = num8 < -1 || num8 > 1;
						// A run ends when the face across changes, the edge has bends, or the
						// angle is extreme. The collected run is flushed before starting again.
						if (face3 != face2 || hasBends || flag)
						{
							if (num5 > 0)
							{
								AdjustAngle(pathMap, array, num5, flowUnits, face, face2);
							}

							num5 = 0;
							flowUnits = 0;
							face2 = face3;
						}
						if (!flag && (num5 == 0 || num7 == 4 || num7 == 6) && !hasBends)
						{
							if (num5 > 0)
							{
								flowUnits += num8;
							}
							array[num5++] = current;
						}
						else
						{
							if (num5 > 0)
							{
								AdjustAngle(pathMap, array, num5, flowUnits, face, face2);
							}

							num5 = 0;
							flowUnits = 0;
							face2 = face3;
						}
						edge2 = current;
						cardinality.MoveForwardWrap();
					}
					if (num5 > 0)
					{
						AdjustAngle(pathMap, array, num5, flowUnits, face, face2);
					}
				}
				faceCursor.Advance();
			}

			// A degree-4 vertex whose first and last out-edges lie on the same face gets both
			// angles set to 2.
			INodeCursor nodeCursor = Graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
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
		/// Spreads the summed deviation flowUnits over a run of edges. The corners at the start and
		/// end are shifted first, while keeping every angle within 1 to 3.
		/// </summary>
		private void AdjustAngle(IMutablePropertyStore pathMap, Edge[] edge, int pathLength, int flowUnits, Face sharedFace, Face @out)
		{
			if (pathLength <= 1)
			{
				return;
			}
			Edge edge2 = edge[0];
			// A null previous edge wraps to the source's last out-edge, which makes the rotation
			// cyclic.
			Edge edge3 = (edge2.PrevOutEdge == null) ? edge2.Source.LastOutEdge : edge2.PrevOutEdge;
			if (Representation.FaceOf(edge3) != @out && edge2.Source.Degree == 6)
			{
				edge3 = ((edge3.PrevOutEdge == null) ? edge3.Source.LastOutEdge : edge3.PrevOutEdge);
			}
			if (Representation.FaceOf(edge3) == @out)
			{
				while (flowUnits < 0)
				{
					if (Representation.GetAngle(edge2) > 1 && Representation.GetAngle(edge3) < 3)
					{
						flowUnits++;
						Representation.SetAngle(edge2, Representation.GetAngle(edge2) - 1);
						Representation.SetAngle(edge3, Representation.GetAngle(edge3) + 1);
					}
					else
					{
						break;
					}
				}
				while (flowUnits > 0)
				{
					if (Representation.GetAngle(edge3) > 1 && Representation.GetAngle(edge2) < 3)
					{
						flowUnits--;
						Representation.SetAngle(edge2, Representation.GetAngle(edge2) + 1);
						Representation.SetAngle(edge3, Representation.GetAngle(edge3) - 1);
					}
					else
					{
						break;
					}
				}
			}
			Edge edge4 = edge[pathLength - 1];
			Vertex target = edge4.Target;
			Edge oppositeEdge = Representation.OppositeEdge(edge4);
			Edge sharedEdge = target.FirstOutEdge;
			while (Representation.FaceOf(sharedEdge) != sharedFace)
			{
				sharedEdge = sharedEdge.NextOutEdge;
			}
			if (sharedEdge != edge4 && Representation.FaceOf(oppositeEdge) == @out)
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
			// Each inner vertex takes an angle of 1 when the balance is negative. When it is
			// positive, the vertex takes 3, but only at degree 4; otherwise it takes 2. The
			// difference is taken from the preceding angle.
			for (int i = 1; i < pathLength; i++)
			{
				Vertex source = edge[i].Source;
				Edge pathEdge = edge[i];
				Edge previousEdge = (pathEdge.PrevOutEdge == null) ? source.LastOutEdge : pathEdge.PrevOutEdge;
				if (Representation.FaceOf(previousEdge) != @out)
				{
					throw new InvalidOperationException("Wrong face!");
				}
				int num = Representation.GetAngle(pathEdge);
				int num2;
				if (flowUnits < 0)
				{
					flowUnits++;
					num2 = 1;
				}
				else if (flowUnits > 0)
				{
					if (source.Degree == 4)
					{
						flowUnits--;
						num2 = 3;
					}
					else
					{
						num2 = 2;
					}
				}
				else
				{
					num2 = 2;
				}
				int num3 = num2 - num;
				if (num3 != 0)
				{
					int num4 = Representation.GetAngle(previousEdge);
					if (num4 - num3 < 4 && num4 - num3 >= 1)
					{
						Representation.SetAngle(previousEdge, num4 - num3);
						Representation.SetAngle(pathEdge, num + num3);
					}
					else
					{
						// Only a degree-6 vertex may borrow from the next angle back when the
						// adjacent one would leave the range 1 to 3.
						if (source.Degree != 6)
						{
							throw new InvalidOperationException("Incompatible degree!");
						}
						previousEdge = ((previousEdge.PrevOutEdge == null) ? source.LastOutEdge : previousEdge.PrevOutEdge);
						if (Representation.FaceOf(previousEdge) != @out)
						{
							throw new InvalidOperationException("Wrong face!");
						}
						num4 = Representation.GetAngle(previousEdge);
						if (num4 - num3 < 1 || num4 - num3 >= 4)
						{
							throw new InvalidOperationException("Could not assign new angle!");
						}
						Representation.SetAngle(previousEdge, num4 - num3);
						Representation.SetAngle(pathEdge, num + num3);
					}
				}
			}
			// Any deviation left over after the whole run means the angles could not be balanced,
			// so the layout is aborted.
			if (flowUnits != 0)
			{
				throw new InvalidOperationException("Could not compensate directions changes.");
			}
		}

		/// <summary>
		/// A count of zero or less appends nothing.
		/// </summary>
		protected static void AppendRepeated(StringBuilder stringBuilder, int count, char appendString)
		{
			for (int i = 0; i < count; i++)
			{
				stringBuilder.Append(appendString);
			}
		}
	}
}
