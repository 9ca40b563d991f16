/*
 * Keeps an orthogonal shape on top of a planar embedding: a node flag (flat, convex or reflex) per
 * node, and per edge an angle, a shape string read one direction character per segment, a rank, a
 * weight and two level bounds. Node flags live in the embedding when it is an EdgeRecoverer,
 * otherwise in a node map made here; edge data sits in an edge map and is created on first access.
 * ComputeShapes derives shapes face by face from angles and bend strings, SplitShape and
 * ExpandShape turn shapes into split edges, and RemoveReversedBends and RemoveBends join the two
 * edges at reflex nodes again. The Check methods throw on inconsistent data, and ApplyChanges
 * hands the maps to the graph.
 */
namespace GraphLayout
{
	using System;
	using System.Text;
	using System.Drawing;
	using GraphAlgorithms;
	using App.Maps;
	using App.Geometry;
	using Algorithms;

	internal class OrthogonalRepresentation
	{
		/// <summary>
		/// Node flag values. FlatFlag is 0, so a NodeData that was never set reads as flat.
		/// </summary>
		private const int FlatFlag = 0;
		private const int ConvexFlag = 1;
		private const int ReflexFlag = 2;

		/// <summary>
		/// Connection objects collected through AddComponent; this class only stores and enumerates
		/// them.
		/// </summary>
		private ObjectLinkedList components;
		/// <summary>
		/// Tolerance added before flooring in SetAngleFromDouble; set to 0.001 by the static
		/// constructor.
		/// </summary>
		private static double epsilon;
		private PlanarEmbedding embedding;
		/// <summary>
		/// Same object as embedding when that is an EdgeRecoverer, else null; null selects
		/// nodeDataMap for node flags.
		/// </summary>
		private EdgeRecoverer recoverer;
		private IMutablePropertyStore edgeDataMap;
		/// <summary>
		/// Stays null when recoverer is set, so GetNodeData must only run when recoverer is null;
		/// SetNodeFlag and GetNodeFlag keep that rule.
		/// </summary>
		private IMutableStore nodeDataMap;
		/// <summary>
		/// True only when this object built the embedding itself (Graph2 constructor); ApplyChanges
		/// then calls RemoveMarkedEdges on it.
		/// </summary>
		private bool ownsEmbedding;

		public OrthogonalRepresentation(Graph2 graph) 
			: this(new PlanarEmbedding(graph))
		{
			ownsEmbedding = true;
		}

		/// <summary>
		/// With an EdgeRecoverer, node flags are written to it as marks and no node map is created;
		/// otherwise a node map holds NodeData. The edge map is created in both cases.
		/// </summary>
		public OrthogonalRepresentation(PlanarEmbedding embedding)
		{
			this.embedding = embedding;
			if (this.embedding is EdgeRecoverer)
				this.recoverer = (EdgeRecoverer) this.embedding;
			else 
			{
				this.recoverer = null;
				this.nodeDataMap = Graph().CreateNodeMap();
			}
			this.components = new ObjectLinkedList();
			this.edgeDataMap = Graph().CreateEdgeMap();
		}

		/// <summary>
		/// Uses the PlanarEmbedding constructor, which finds the EdgeRecoverer again by type test
		/// and stores it in recoverer.
		/// </summary>
		public OrthogonalRepresentation(EdgeRecoverer recoverer) : this((PlanarEmbedding) recoverer){
		}

		public virtual Graph2 Graph()
		{
			return embedding.Graph();
		}

		public virtual PlanarEmbedding BaseGraph()
		{
			return embedding;
		}

		public virtual Edge OppositeEdge(Edge edge)
		{
			return embedding.GetTwin(edge);
		}

		public virtual void PairEdges(Edge edge, Edge twin)
		{
			embedding.LinkTwins(edge, twin);
		}

		public virtual IDescriptor Faces()
		{
			return embedding.EnumerateFaces();
		}

		public virtual Face OuterFace()
		{
			return embedding.OuterFace();
		}

		public virtual void SetOuterFace(Face face)
		{
			embedding.SetOuterFace(face);
		}

		public virtual int FaceCount()
		{
			return embedding.FaceCount();
		}

		public virtual Face FaceOf(Edge edge)
		{
			return embedding.GetFace(edge);
		}

		public virtual void Reinitialize()
		{
			embedding.RunEmbedding();
		}

		public virtual void Unload()
		{
			embedding.FindFaces();
		}

		/// <summary>
		/// Returns a face builder from the embedding; ComputeShapes writes a face index into it and
		/// passes it back through ApplyNumbering when finished.
		/// </summary>
		public virtual IPropertyWriter Numbering()
		{
			return embedding.CreateFaceBuilder();
		}

		public virtual void ApplyNumbering(IPropertyWriter numbering)
		{
			embedding.FinishFaceBuilder(numbering);
		}

		public virtual bool IsPlanar()
		{
			return embedding.IsEmbeddingValid();
		}

		public virtual void InsertEdge(Edge edge)
		{
			embedding.MarkEdge(edge);
		}

		public virtual bool IsInserted(Edge edge)
		{
			return embedding.IsEdgeMarked(edge);
		}

		/// <summary>
		/// Sends the flag to the recoverer as a mark when one exists, else to the lazily created
		/// NodeData of the node.
		/// </summary>
		protected virtual void SetNodeFlag(Vertex node, int flag)
		{
			if (this.recoverer == null)
				this.GetNodeData(node).SetFlag(flag);
			else
				this.recoverer.SetMark(node, flag);
				
		}

		protected virtual int GetNodeFlag(Vertex node)
		{
			if (this.recoverer == null)
				return this.GetNodeData(node).Flag();
				
			return recoverer.GetMark(node);
		}

		/// <summary>
		/// Copies the recoverer's marks into node flags: unmarked becomes flat, mark one convex,
		/// mark two reflex. Without an EdgeRecoverer nothing happens. Because SetNodeFlag writes
		/// back to the recoverer as well, the marks are rewritten with the flag values.
		/// </summary>
		public virtual void ClassifyNodes()
		{
			if (!(embedding is EdgeRecoverer))
				return;

			EdgeRecoverer edgeRecoverer = (EdgeRecoverer) embedding;
			INodeCursor nodeCursor = Graph().GetNodeCursor();
				
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;

				if (edgeRecoverer.IsUnmarked(node))
					this.MarkFlat(node);
				
				if (edgeRecoverer.IsMarkedOne(node))
					this.MarkConvex(node);
				
				if (edgeRecoverer.IsMarkedTwo(node))
					this.MarkReflex(node);
				
				nodeCursor.Advance();
			}
		}

		public virtual bool IsConvex(Vertex node)
		{
			return GetNodeFlag(node) == ConvexFlag;
		}

		public virtual void MarkConvex(Vertex node)
		{
			SetNodeFlag(node, ConvexFlag);
		}

		public virtual bool IsFlat(Vertex node)
		{
			return GetNodeFlag(node) == FlatFlag;
		}

		public virtual void MarkFlat(Vertex node)
		{
			SetNodeFlag(node, FlatFlag);
		}

		public virtual int CountConvex()
		{
			int count = 0;
			INodeCursor nodeCursor = Graph().GetNodeCursor();
			
			while (nodeCursor.IsValid)
			{
				if (IsConvex(nodeCursor.Node)) count++;
				nodeCursor.Advance();
			}			
			return count;
		}

		public virtual void MarkReflex(Vertex node)
		{
			SetNodeFlag(node, ReflexFlag);
		}

		public virtual bool IsReflex(Vertex node)
		{
			return GetNodeFlag(node) == ReflexFlag;
		}

		/// <summary>
		/// True for reflex or convex; any other flag value than 0, 1 or 2 counts as neither flat
		/// nor not flat.
		/// </summary>
		public virtual bool IsNotFlat(Vertex node)
		{
			return IsReflex(node) || IsConvex(node);
		}

		public virtual void SetAngle(Edge edge, int angle)
		{
			GetEdgeData(edge).SetAngle(angle);
		}

		/// <summary>
		/// Floors after adding epsilon so values just under an integer round up: 2.9996 becomes 3,
		/// while 2.5 becomes 2.
		/// </summary>
		public virtual void SetAngleFromDouble(Edge edge, double angle)
		{
			GetEdgeData(edge).SetAngle((int) (Math.Floor(angle + OrthogonalRepresentation.epsilon)));
		}

		public virtual int GetAngle(Edge edge)
		{
			EdgeData data = GetEdgeData(edge);
			return data.Angle();
		}

		public virtual string GetShape(Edge edge)
		{
			EdgeData data = GetEdgeData(edge);
			return data.Shape();
		}

		public virtual void SetShape(Edge edge, string shape)
		{
			EdgeData data = GetEdgeData(edge);
			data.SetShape(shape);
		}

		public virtual void SetShapeChar(Edge edge, char symbol)
		{
			this.GetEdgeData(edge).SetShape(new string(new char[1]{symbol}));
		}

		public virtual void SetShapeDirection(Edge edge, Direction direction)
		{
			this.GetEdgeData(edge).SetShape(direction.ToString());
		}

		/// <summary>
		/// Gives the twin the reversed shape, or null when this edge has no shape.
		/// </summary>
		public virtual void MirrorShapeToOpposite(Edge edge)
		{
			Edge opposite = this.OppositeEdge(edge);
			string shape = this.GetShape(edge);

			if (shape == null) 
				this.SetShape(opposite, null); 
			else 
				this.SetShape(opposite, ReverseShape(shape));

		}

		/// <summary>
		/// Reverses the character order and replaces each direction by its opposite, so for
		/// characters c0 c1 c2 the result is opposite(c2) opposite(c1) opposite(c0).
		/// CheckConsistency expects every twin to hold exactly this string.
		/// </summary>
		public static string ReverseShape(string shape) 
		{
			StringBuilder builder = new StringBuilder();
					
			for (int index = shape.Length - 1; index >= 0; index--) 
			{
				Direction direction = Direction.FromChar(shape[index]);
				direction = direction.Opposite();
				builder.Append(direction.ToString());
			}
			return builder.ToString();
		}

		/// <summary>
		/// Walks every face once and writes a shape on each edge. bendMap must give each edge a
		/// string where '&lt;' turns counter-clockwise and '&gt;' clockwise; any other character
		/// repeats the current direction. startEdge is given startDirection before the walk begins.
		/// </summary>
		public virtual void ComputeShapes(IMutablePropertyStore bendMap, Edge startEdge, Direction startDirection)
		{
			// Both arrays are indexed by the face number written into numbering in the loop below;
			// entryEdges holds the edge through which a face is entered next.
			bool[] visited = new bool[this.FaceCount()];
			Edge[] entryEdges = new Edge[this.FaceCount()];
			IPropertyWriter numbering = this.Numbering();
			int faceIndex = 0;
			IDescriptor faceCursor = this.Faces();

			while (faceCursor.IsValid) 
			{
				Face face = faceCursor.GetEntry();
				numbering.SetInt(face, faceIndex);
				entryEdges[faceIndex] = null;
				visited[faceIndex] = false;
				faceIndex++;
				faceCursor.Advance();
			}

			IDescriptor searchCursor = this.Faces();
		
			Edge edge = this.OppositeEdge(startEdge);
		
			Face currentFace = this.FaceOf(edge);

			// Assigns startDirection to the twin of edge; the face walk then starts from edge and
			// reads that twin's shape to get its first direction.
			this.SetShape(this.OppositeEdge(edge), startDirection.ToString());

			entryEdges[numbering.GetIntValue(currentFace)] = edge;

			for (int count = 0; count < this.FaceCount(); count++) 
			{
				// Skips faces already done or not yet reached by any shaped edge, wrapping the
				// face cursor around when it runs off the end.
				while (visited[numbering.GetIntValue(currentFace)] || entryEdges[numbering.GetIntValue(currentFace)] == null)
				{
					searchCursor.Advance();
					if (!searchCursor.IsValid)
						searchCursor = this.Faces();

					currentFace = searchCursor.GetEntry();
				}

				Edge entryEdge = entryEdges[numbering.GetIntValue(currentFace)];
				// The entry edge's twin already has a shape, so the walk starts facing opposite to
				// that twin's first direction.
				Direction direction = Direction.FromChar(this.GetShape(this.OppositeEdge(entryEdge))[0]);
				direction = direction.Opposite();
				IEdgeCursor edgeCursor = currentFace.GetCursor();

				while (edgeCursor.Edge != entryEdge)
					edgeCursor.Advance();

				do
				{
					// Starts with the edge after the entry edge and stops after reshaping the
					// entry edge itself, so the whole face boundary is covered.
					edgeCursor.MoveForwardWrap();
					edge = edgeCursor.Edge;
					Direction current = direction;
					current = current.Opposite();
					// Rotates from the reversed incoming direction by the edge's angle. For bends
					// "<>" the shape gets three characters: current, then current turned
					// counter-clockwise, then turned back clockwise.
					current = current.Rotate(this.GetAngle(edge));
					string bends = (string) bendMap.GetValue(edge);

					string shape = null;

					if (bends.Length > 0) 
					{
						StringBuilder builder = new StringBuilder(current.ToString());
						
						for (int index = 0; index < bends.Length; index++) 
						{
							if (bends[index] == '<') 
							{
								current = current.CounterClockwise();
							}
							if (bends[index] == '>') 
							{
								current = current.Clockwise();
							}
							builder.Append(current.ToString());
						}
						shape = builder.ToString();
					} 
					else 
					{
						shape = current.ToString();
					}

					this.SetShape(edge, shape);
					// The twin lies in the neighbouring face, so that face can be entered through
					// it later; a later edge bordering the same face overwrites this entry.
					entryEdges[numbering.GetIntValue(this.FaceOf(this.OppositeEdge(edge)))] = this.OppositeEdge(edge);
				
					// The last character is the direction the edge ends in, which the next edge of
					// the face turns from.
					direction = Direction.FromChar(shape[shape.Length - 1]);
				}
				while (edge != entryEdge);
				
				visited[numbering.GetIntValue(currentFace)] = true;
			}

			this.ApplyNumbering(numbering);
		}

		/// <summary>
		/// Counts the edges listed by EnumerateInEdgeList by the direction index of their first
		/// shape character; the array has one slot per direction index.
		/// </summary>
		public virtual int[] CountDirections(Vertex node)
		{
			int[] counts = new int[4];
			IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
		
			while (edgeCursor.IsValid) 
			{
				Edge edge = edgeCursor.Edge;
				Direction direction = Direction.FromChar(this.GetShape(edge)[0]);
			
				counts[direction.Index()]++;
		
				edgeCursor.Advance();
			}

			return counts;
		}

		/// <summary>
		/// For each direction index keeps three counts: column 0 for edges whose target is reflex
		/// and whose twin has angle 1, column 2 when that twin angle is 3, column 1 when the target
		/// is flat or convex. A reflex target with any other twin angle is logged and not counted.
		/// </summary>
		public virtual int[][] CountEdgeKinds(Vertex node)
		{
			int[][] counts = new int[4][] 
			{
				new int[3], new int[3], new int[3], new int[3]
			};

			IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
		
			while (edgeCursor.IsValid) 
			{
				Edge edge = edgeCursor.Edge;
				Direction direction = Direction.FromChar(this.GetShape(edge)[0]);
			
				if (!this.IsFlat(edge.Target) && !this.IsConvex(edge.Target))
				{
					if (this.GetAngle(this.OppositeEdge(edge)) == 1)
						counts[direction.Index()][0]++;
					else
						if (this.GetAngle(this.OppositeEdge(edge)) == 3)
						counts[direction.Index()][2]++;
					else
						Logger.ErrorLine("Cannot classify edge : " + edge);
				}
				else 
					counts[direction.Index()][1]++;
		
				edgeCursor.Advance();
			}
			return counts;
		}

		public virtual int GetDirectionIndex(Edge edge)
		{
			Direction direction = Direction.FromChar(this.GetShape(edge)[0]);
			return direction.Index();
		}

		public virtual Direction GetDirectionOf(Edge edge)
		{
			return Direction.FromChar(this.GetShape(edge)[0]);
		}

		public virtual int GetRank(Edge edge)
		{
			EdgeData data = this.GetEdgeData(edge);
			return data.Rank();
		}

		/// <summary>
		/// int.MinValue is the unset value that EdgeData starts with.
		/// </summary>
		public virtual bool HasRank(Edge edge)
		{
			EdgeData data = this.GetEdgeData(edge);
			return data.Rank() != int.MinValue;
		}

		public virtual void SetRank(Edge edge, int rank)
		{
			EdgeData data = this.GetEdgeData(edge);
			data.SetRank(rank);
		}

		public virtual double GetWeight(Edge edge)
		{
			EdgeData data = this.GetEdgeData(edge);
			return data.Weight();
		}

		public virtual void SetWeight(Edge edge, double weight)
		{
			EdgeData data = this.GetEdgeData(edge);
			data.SetWeight(weight);
		}

		public virtual void SetMinLevel(Edge edge, int level)
		{
			this.GetEdgeData(edge).minLevel = level;
		}

		public virtual void SetMaxLevel(Edge edge, int level)
		{
			this.GetEdgeData(edge).maxLevel = level;
		}

		public virtual int GetMinLevel(Edge edge)
		{
			return this.GetEdgeData(edge).minLevel;
		}

		public virtual int GetMaxLevel(Edge edge)
		{
			return GetEdgeData(edge).maxLevel;
		}

		public virtual void AddComponent(Connection connection)
		{
			components.Add(connection);
		}

		public virtual GraphAlgorithms.ICursor Components()
        {
			return components.GetCursor(); 
		}

		/// <summary>
		/// Requires a one-character shape and splits the edge through the recoverer. Every segment
		/// keeps the edge's direction and its twin the opposite one; angles at new interior nodes
		/// are 2, which with two edges sums to 4 around the node, and the original end angles move
		/// to the end segments. New interior nodes are marked flat.
		/// </summary>
		public virtual EdgeList2 ExpandShape(Edge edge, int count)
		{
			EdgeRecoverer splitter = (EdgeRecoverer) BaseGraph();
			if (GetShape(edge).Length != 1)
				throw new Exception("Shape not simple: " + GetShape(edge));
			Direction direction = GetDirectionOf(edge);
			Direction opposite = direction.Opposite();
			int sourceAngle = GetAngle(edge);
			int targetAngle = GetAngle(OppositeEdge(edge));
			EdgeList2 segments = splitter.SplitEdgeInto(edge, count);
			IEdgeCursor segmentCursor = segments.GetCursor2();
			while (segmentCursor.IsValid)
			{
				Edge segment = segmentCursor.Edge;
				SetShapeDirection(segment, direction);
				SetShapeDirection(OppositeEdge(segment), opposite);
				// Compares against edge.Target and edge.Source to tell the end segments from the
				// inner ones, so edge must still report its original endpoints after the split.
				if (segment.Target != edge.Target)
					SetAngle(OppositeEdge(segment), 2);
				else SetAngle(OppositeEdge(segment), targetAngle);
				if (segment.Source != edge.Source)
					SetAngle(segment, 2);
				else SetAngle(segment, sourceAngle);
				if (segment.Target != edge.Target) MarkFlat(segment.Target);
				segmentCursor.Advance();
			}
			return segments;
		}

		/// <summary>
		/// Splits an edge whose shape has several characters so that each character becomes its own
		/// segment; the loop expects segment index i to match shape[i], the last being shape.Length
		/// - 1. Inserted edges are refused and one-character shapes are left alone.
		/// </summary>
		public virtual void SplitShape(Edge edge)
		{
			if (embedding.IsEdgeMarked(edge))
				throw new ArgumentException("Edge: " + edge + " is inserted !");
			string shape = GetShape(edge);
			if (shape.Length == 1) return;
			Edge opposite = OppositeEdge(edge);
			string oppositeShape = GetShape(opposite);
			EdgeRecoverer splitter = (EdgeRecoverer) BaseGraph();
			EdgeList2 segments = splitter.SplitEdgeInto(edge, shape.Length - 1);
			int index = 0;
			IEdgeCursor segmentCursor = segments.GetCursor2();
			while (segmentCursor.IsValid)
			{
				Edge segment = segmentCursor.Edge;
				Edge segmentTwin = OppositeEdge(segment);
				Vertex bendNode = segment.Target;
				if (index == 0) 
					SetAngle(segment, GetAngle(edge));
				else
				{
					// Inner segments get the turn from the previous character's direction to this
					// one as their angle at the bend node.
					int previousIndex = Direction.FromChar(shape[index - 1]).Index();
					int currentIndex = Direction.FromChar(shape[index]).Index();
					SetAngle(segment, Direction.FromIndex(previousIndex - currentIndex).Index());
				}
				if (index == shape.Length - 1) 
					SetAngle(segmentTwin, GetAngle(opposite));
				else
				{
					// The twin reads oppositeShape from its end: with a shape of length 3, segment
					// 1's twin uses oppositeShape[0] and oppositeShape[1].
					int previousIndex = Direction.FromChar(oppositeShape[oppositeShape.Length - index - 2]).Index();
					int currentIndex = Direction.FromChar(oppositeShape[oppositeShape.Length - index - 1]).Index();
					SetAngle(segmentTwin, Direction.FromIndex(previousIndex - currentIndex).Index());
					// Every node between two segments is flagged reflex and also marked two in the
					// recoverer, so ClassifyNodes reads it back as reflex.
					MarkReflex(bendNode);
					splitter.MarkTwo(bendNode);
				}
				// A '+' character leaves that segment's shape as it is.
				if (shape[index] != '+') SetShapeChar(segment, shape[index]);
				if (oppositeShape[oppositeShape.Length - index - 1] != '+') SetShapeChar(segmentTwin, oppositeShape[oppositeShape.Length - index - 1]);
				index++;
				segmentCursor.Advance();
			}
		}

		/// <summary>
		/// For each reflex node whose first two listed edges leave in opposite directions, replaces
		/// the two edges by the edge RemoveCrossing returns and gives it the joined shape. Shape,
		/// angles and outer-face membership are read from the old edges before RemoveCrossing is
		/// called. RunEmbedding is called once at the end.
		/// </summary>
		public virtual void RemoveReversedBends()
		{
			Graph2 graph = this.Graph();
			EdgeRecoverer edgeRecoverer = (EdgeRecoverer) this.BaseGraph();
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while(nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if (this.IsReflex(node))
				{
					IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
					Edge first = edgeCursor.Edge;
					edgeCursor.Advance();
					Edge second = edgeCursor.Edge;
					if (this.GetDirectionOf(first).Opposite().IsSameAs(this.GetDirectionOf(second)))
					{
						Edge firstTwin = edgeRecoverer.GetTwin(first);
						Edge secondTwin = edgeRecoverer.GetTwin(second);
						// Drops the first character of the second shape: for twin shape of length
						// 2 and second shape of length 3 the joined shape has 4 characters.
						string shape = this.GetShape(firstTwin) + UtilityHelpers.SubstringFrom(this.GetShape(second), 1);
						double firstAngle = this.GetAngle(firstTwin);
						double secondAngle = this.GetAngle(secondTwin);
						bool firstOnOuter = edgeRecoverer.GetFace(first) == edgeRecoverer.OuterFace();
						bool firstTwinOnOuter = edgeRecoverer.GetFace(firstTwin) == edgeRecoverer.OuterFace();
						Edge merged = edgeRecoverer.RemoveCrossing(node);
						Edge mergedTwin = edgeRecoverer.GetTwin(merged);
						// The returned edge can run either way; the two branches match it to
						// firstTwin-to-second or the reverse and assign shapes, angles and outer
						// face to the edge in the matching direction. Any other result throws.
						if (merged.Source == firstTwin.Source && merged.Target == second.Target)
						{
							this.SetShape(merged, shape);
							this.MirrorShapeToOpposite(merged);
							this.SetAngleFromDouble(merged, firstAngle);
							this.SetAngleFromDouble(mergedTwin, secondAngle);
							if (firstTwinOnOuter) edgeRecoverer.SetOuterFace(edgeRecoverer.GetFace(merged));
							if (firstOnOuter) edgeRecoverer.SetOuterFace(edgeRecoverer.GetFace(mergedTwin));
							if (graph is LayoutGraph)
							{
								LayoutGraph layoutGraph = (LayoutGraph) graph;
								// The end points come from the far ends of the old edges and the
								// bend point list is cleared, since the joined edge holds no
								// reflex node any more.
								layoutGraph.SetSourcePointAbs(merged, layoutGraph.GetSourcePointAbs(firstTwin));
								layoutGraph.SetTargetPointAbs(merged, layoutGraph.GetTargetPointAbs(second));
								layoutGraph.SetPoints(merged, PointPath.Empty);
							}
						}
						else if (merged.Source == secondTwin.Source && merged.Target == first.Target)
						{
							this.SetShape(mergedTwin, shape);
							this.MirrorShapeToOpposite(mergedTwin);
							this.SetAngleFromDouble(merged, secondAngle);
							this.SetAngleFromDouble(mergedTwin, firstAngle);
							if (firstOnOuter) edgeRecoverer.SetOuterFace(edgeRecoverer.GetFace(merged));
							if (firstTwinOnOuter) edgeRecoverer.SetOuterFace(edgeRecoverer.GetFace(mergedTwin));
							if (graph is LayoutGraph)
							{
								LayoutGraph layoutGraph = (LayoutGraph) graph;
								layoutGraph.SetSourcePointAbs(merged, layoutGraph.GetSourcePointAbs(secondTwin));
								layoutGraph.SetTargetPointAbs(merged, layoutGraph.GetTargetPointAbs(first));
								layoutGraph.SetPoints(merged, PointPath.Empty);
							}
						}
						else
							throw new Exception("Error in remove 180 degree bends");
					}
				}
				nodeCursor.Advance();
			}
			edgeRecoverer.RunEmbedding();
		}

		/// <summary>
		/// Like RemoveReversedBends but for every reflex node, and it works on coordinates only:
		/// the joined edge gets the points of the first twin, the node's centre as a bend point,
		/// then the points of the second edge. The graph must be a LayoutGraph.
		/// </summary>
		public virtual void RemoveBends()
		{
			LayoutGraph layoutGraph = (LayoutGraph) this.Graph();
			EdgeRecoverer edgeRecoverer = (EdgeRecoverer) this.BaseGraph();
			INodeCursor nodeCursor = layoutGraph.GetNodeCursor();
			while(nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if (this.IsReflex(node))
				{
					IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
					Edge first = edgeCursor.Edge;
					edgeCursor.Advance();
					Edge second = edgeCursor.Edge;
					Edge firstTwin = edgeRecoverer.GetTwin(first);
					Edge secondTwin = edgeRecoverer.GetTwin(second);
					Point2 sourcePoint = layoutGraph.GetSourcePointAbs(firstTwin);
					Point2 targetPoint = layoutGraph.GetTargetPointAbs(second);
					Point2 bendPoint = layoutGraph.GetCenter(node);
					ObjectLinkedList points = layoutGraph.GetPointList(firstTwin);
					points.Add(bendPoint);
					points.AppendList(layoutGraph.GetPointList(second));
					Edge merged = edgeRecoverer.RemoveCrossing(node);
					Edge mergedTwin = edgeRecoverer.GetTwin(merged);
					if (merged.Source == firstTwin.Source && merged.Target == second.Target)
					{
						layoutGraph.SetSourcePointAbs(merged, sourcePoint);
						layoutGraph.SetTargetPointAbs(merged, targetPoint);
						layoutGraph.SetPoints(merged, points);
						// The route set on one direction is copied to its twin through
						// CopyEdgeRoute, so both directions carry the same points.
						LayoutUtilities.CopyEdgeRoute(layoutGraph, mergedTwin, merged);
					}
					else if (merged.Source == secondTwin.Source && merged.Target == first.Target)
					{
						layoutGraph.SetSourcePointAbs(mergedTwin, sourcePoint);
						layoutGraph.SetTargetPointAbs(mergedTwin, targetPoint);
						layoutGraph.SetPoints(mergedTwin, points);
						LayoutUtilities.CopyEdgeRoute(layoutGraph, merged, mergedTwin);
					}
					else
						throw new Exception("Error in remove bend");
				}
				nodeCursor.Advance();
			}
			edgeRecoverer.RunEmbedding();
		}

		/// <summary>
		/// Runs five checks in order and throws at the first failure: shapes set and angles within
		/// 0..4; each twin's shape equals ReverseShape of the edge's; angles around each node sum
		/// to 4; each angle matches the turn between neighbouring shapes; and the outer face is one
		/// of the enumerated faces.
		/// </summary>
		public virtual void CheckConsistency() 
		{
			Logger.TraceLine(this, "Check if all necessary data is set..");

			IEdgeCursor edgeCursor = this.Graph().GetEdgeCursor();
			while (edgeCursor.IsValid) 
			{
				Edge edge = edgeCursor.Edge;
				if (this.GetShape(edge) == null)
					throw new Exception("Null shape !");
				if (this.GetShape(edge).Length == 0)
					throw new Exception("Empty shape !");

				if (this.GetAngle(edge) < 0 || this.GetAngle(edge) > 4)
					throw new Exception("Angle out of bounds !");
					
				edgeCursor.Advance();
			}

			Logger.TraceLineAtLevel(this, 0, "Check if reverse directions are compatible..");
		
			IEdgeCursor reverseCursor = Graph().GetEdgeCursor();

			while (reverseCursor.IsValid) 
			{

				Edge edge = reverseCursor.Edge;
				string shape = this.GetShape(edge);

				string reversed = ReverseShape(shape);

				if (!reversed.Equals(this.GetShape(this.OppositeEdge(edge))))
					throw new Exception("Shapes are not compatible for " + edge + " !");
				
				reverseCursor.Advance();
		
			}

			Logger.TraceLineAtLevel(this, 0, "Check if sum of angles around a node is four..");
		
			INodeCursor nodeCursor = this.Graph().GetNodeCursor();
			
			while (nodeCursor.IsValid) 
			{
				Vertex node = nodeCursor.Node;
				int angleSum = 0;

				// A node with no out-edges starts at 4 so that it passes with an empty edge list.
				if (node.OutDegree == 0) angleSum = 4;
			
				IEdgeCursor nodeEdgeCursor = node.EnumerateInEdgeList();
			
				while (nodeEdgeCursor.IsValid) 
				{
					angleSum += this.GetAngle(nodeEdgeCursor.Edge);
					nodeEdgeCursor.Advance();
				}

				if (angleSum != 4) 
					throw new Exception("Node [" + node + "] has anglesum != 4 (" + angleSum + ") !");
				
				nodeCursor.Advance();
			}

			Logger.TraceLineAtLevel(this, 0, "Check if angles are compatible with shape..");

			INodeCursor shapeNodeCursor = this.Graph().GetNodeCursor();

			while (shapeNodeCursor.IsValid) 
			{
				Vertex node = shapeNodeCursor.Node;
			
				IEdgeCursor nodeEdgeCursor = node.EnumerateInEdgeList();
			
				while (nodeEdgeCursor.IsValid) 
				{
					Edge edge = nodeEdgeCursor.Edge;

					Edge next = this.embedding.NextInCircularOrder(edge);

					int edgeDirection = this.GetDirectionIndex(edge);
					int nextDirection = this.GetDirectionIndex(next);

					int angle = this.GetAngle(next);

					// C# % keeps the sign, hence the correction: edge index 3 and next index 1
					// give -2, then 2, which must equal the next edge's angle % 4. An angle of 4
					// gives 0 and so matches a turn of 0.
					int shapeAngle = (nextDirection - edgeDirection) % 4;

					if (shapeAngle < 0) 
						shapeAngle += 4;
				

					if (shapeAngle != (angle % 4))
						throw new Exception("Angle <-> shape inconsistency ( " + 
							edge + "[" + this.GetShape(edge) + "],  " +
							next + "[" + this.GetShape(next) + "], angle field "
							 + angle + ", shape: " + shapeAngle + " ) !");
					nodeEdgeCursor.Advance();
				}
				shapeNodeCursor.Advance();
			} 

			Logger.TraceLineAtLevel(this, 0, "Check if outer face is set correctly..");

			if (OuterFace() == null) 
				throw new Exception("No outer face defined !");

			Face outerFace = this.OuterFace();
			bool found = false;

			IDescriptor faceCursor = this.Faces();

			while (faceCursor.IsValid) 
			{
				Face face = faceCursor.GetEntry();
				if (outerFace == face)
					found = true;
				
				faceCursor.Advance();
			}

			if (!found)
				throw new Exception("Non existing face set to outer face : " + outerFace);
		}

		/// <summary>
		/// Logs per node its index and, per edge, the edge's shape; when the neighbour is reflex it
		/// also adds the shape of the neighbour's other edge, skipping the twin of this edge by one
		/// step.
		/// </summary>
		public virtual void DescribeNodes() 
		{
			INodeCursor nodeCursor = this.Graph().GetNodeCursor();
		
			while (nodeCursor.IsValid) 
			{
				Vertex node = nodeCursor.Node;
						
				Algorithms.Logger.ErrorLine("node: " + node + " index: " + node.Index);
				
				string description = string.Empty;

				IEdgeCursor edgeCursor = node.EnumerateInEdgeList();

				for (int index = 0; index < edgeCursor.Size; index++) 
				{
					Edge edge = edgeCursor.Edge;
					description += this.GetShape(edge);
					Vertex neighbor = edge.GetOpposite(node);
					if (this.IsReflex(neighbor))
					{
						IEdgeCursor neighborCursor = neighbor.EnumerateInEdgeList();
						if (neighborCursor.Edge == this.OppositeEdge(edge))
							neighborCursor.MoveForwardWrap();

						description += this.GetShape(neighborCursor.Edge);
					}
					description += " , ";

					edgeCursor.MoveForwardWrap();
				}

				Algorithms.Logger.ErrorLine("\t" + description);

				nodeCursor.Advance();
			}
		}

		public virtual void CheckSimpleShapes()
		{
			IEdgeCursor edgeCursor = this.Graph().GetEdgeCursor();

			while (edgeCursor.IsValid) 
			{
				Edge edge = edgeCursor.Edge;
				if (this.GetShape(edge) == null)
					throw new Exception("Null shape !");
			
				if (this.GetShape(edge).Length != 1)
					throw new Exception("non-simple shape !");
			
				edgeCursor.Advance();
			}
		}

		/// <summary>
		/// For simple shapes, an inner face of n edges must have angle sum 2n - 4 and the outer
		/// face 2n + 4. A rectangle gives 4 = 2*4 - 4 inside with four angles of 1, and 12 = 2*4 +
		/// 4 outside with four angles of 3.
		/// </summary>
		public virtual void CheckFaceAngleSums()
		{
			CheckSimpleShapes();
			IDescriptor faceCursor = Faces();
			while (faceCursor.IsValid) 
			{
				Face face = faceCursor.GetEntry();
				int angleSum = 0;
				int edgeCount = 0;
				IEdgeCursor edgeCursor = face.GetCursor();
				while (edgeCursor.IsValid) 
				{
					angleSum += GetAngle(edgeCursor.Edge);
					edgeCount++;
					edgeCursor.Advance();
				}
				if (OuterFace() != face && angleSum != 2 * edgeCount - 4)
					throw new Exception("Inner Face ( " + face + " ) has wrong angle sum (" + angleSum + " != " + (2 * edgeCount - 4) + " ) !");
				else if (OuterFace() == face && angleSum != 2 * edgeCount + 4)
					throw new Exception("Outer Face ( " + face + " ) has wrong angle sum (" + angleSum + " != " + (2 * edgeCount + 4) + " ) !");
				faceCursor.Advance();
			}
		}

		public virtual void CheckPlanar()
		{
			if (!IsPlanar())
				throw new Exception("Graph is not planar !");
		}

		/// <summary>
		/// Looks at the angle of the edge after the twin in circular order: 1 counts as convex, 3
		/// as not; any other angle throws.
		/// </summary>
		protected virtual bool IsConvexEdge(Edge edge)
		{
			Edge next = this.embedding.NextInCircularOrder(this.embedding.GetTwin(edge));
			int angle = this.GetAngle(next);
			if (angle == 1)
				return true;
			else if (angle == 3)
				return false;
			throw new Exception("Undefined Angle: " + angle);
		}

		/// <summary>
		/// True only when the source is flat, the edge and its circular predecessor both end at
		/// reflex nodes, the edge's angle is 0, the predecessor is convex and the edge is not.
		/// </summary>
		protected virtual bool IsBendable(Edge edge)
		{
			Edge previous = this.embedding.PrevInCircularOrder(edge);
			if (!this.IsFlat(edge.Source)) return false;
			if (this.IsReflex(edge.Target) && this.IsReflex(previous.Target))
				return this.GetAngle(edge) == 0 && this.IsConvexEdge(previous) && !this.IsConvexEdge(edge);
			return false;
		}

		/// <summary>
		/// Returns a flag per edge index. The first pass flags edges from flat nodes into reflex
		/// nodes whose zero angle on either side can be given to them; the second pass walks each
		/// face from a start edge and settles bendable edges using flags already set, including
		/// ones set earlier in the same walk.
		/// </summary>
		public virtual bool[] ComputeEdgeFlags()
		{
			bool[] flags = new bool[this.Graph().EdgeTally];
			INodeCursor nodeCursor = Graph().GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if (this.IsFlat(node))
				{
					IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
					while (edgeCursor.IsValid)
					{
						Edge edge = edgeCursor.Edge;
						if (this.IsReflex(edge.Target))
						{
							Edge next = this.BaseGraph().NextInCircularOrder(edge);
							Edge previous = this.BaseGraph().PrevInCircularOrder(edge);
							// Checks the zero angle after the edge; the nested if lets the else
							// pair with the inner test, so a reflex next target needs both edges
							// convex.
							if (this.GetAngle(next) == 0)
								if (!this.IsReflex(next.Target))
									flags[edge.Index] = true;
								else if (this.IsConvexEdge(next) && this.IsConvexEdge(edge))
									flags[edge.Index] = true;
							if (this.GetAngle(edge) == 0)
								if (!this.IsReflex(previous.Target))
									flags[edge.Index] = true;
								else if (!this.IsConvexEdge(previous) && !this.IsConvexEdge(edge))
									flags[edge.Index] = true;
						}
						edgeCursor.Advance();
					}
				}
				nodeCursor.Advance();
			}
			IDescriptor faceCursor = embedding.EnumerateFaces();
			while (faceCursor.IsValid)
			{
				Face face = faceCursor.GetEntry();
				Edge startEdge = null;
				IEdgeCursor edgeCursor = face.GetCursor();
				while (edgeCursor.IsValid)
				{
					// Looks for an edge the walk can start after: one from a flat node that is not
					// bendable, or one whose source and target are both not flat.
					startEdge = edgeCursor.Edge;
					if (this.IsFlat(startEdge.Source))
					{
						if (!this.IsBendable(startEdge))
							break;
					}
					else if (!this.IsFlat(startEdge.Target))
					{
						break;
					}
					edgeCursor.Advance();
				}
				if (edgeCursor.IsValid)
					edgeCursor.MoveForwardWrap();
				else
					edgeCursor.Initialize();
				while (edgeCursor.Edge != startEdge)
				{
					Edge edge = edgeCursor.Edge;
					Edge previous = this.embedding.PrevInCircularOrder(edge);
					if (this.IsBendable(edge))
					{
						// Reaches the edge across the reflex node from previous; if that one is
						// already flagged, the zero angle goes to this edge, otherwise to
						// previous.
						Edge across = this.embedding.GetTwin(this.embedding.NextInCircularOrder(this.embedding.GetTwin(previous)));
						if (flags[across.Index]) 
							flags[edge.Index] = true;
						else 
							flags[previous.Index] = true;
					}
					edgeCursor.MoveForwardWrap();
				}
				faceCursor.Advance();
			}
			return flags;
		}

		/// <summary>
		/// Uses ComputeEdgeFlags and throws if at some node more than one unflagged edge points in
		/// one direction, or if a reflex node has more than one flagged out-edge.
		/// </summary>
		public virtual void CheckBendAssignment()
		{
			bool[] flags = this.ComputeEdgeFlags();
			ObjectList[] edgesByDirection = new ObjectList[4];
			int i = 0;
			while (i < 4)
			{
				edgesByDirection[i] = new ObjectList();
				i++;
			}
			INodeCursor nodeCursor = Graph().GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				for (int j = 0; j < 4; j++)
					edgesByDirection[j].Clear();
				IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
				Edge firstEdge = null;
				while (edgeCursor.IsValid)
				{
					// Starts from an edge with a positive angle; nodes where every angle is 0 are
					// skipped.
					if (this.GetAngle(edgeCursor.Edge) > 0)
					{
						firstEdge = edgeCursor.Edge;
						break;
					}
					edgeCursor.Advance();
				}
				if (firstEdge == null)
				{
					nodeCursor.Advance();
					continue;
				}
				Edge edge = firstEdge;
				do
				{
					edge = this.embedding.NextInCircularOrder(edge);
					// Groups the edges around the node by GetDirectionOf(edge).Value(), starting
					// after firstEdge and ending with it.
					edgesByDirection[this.GetDirectionOf(edge).Value()].Add(edge);
				}
				while (edge != firstEdge);
				for (int direction = 0; direction < 4; direction++)
				{
					int nonKandinskyCount = 0;
					for (int k = 0; k < edgesByDirection[direction].Count; k++)
					{
						Edge candidate = (Edge) edgesByDirection[direction].GetElementAt(k);
						if (!flags[candidate.Index])
						{
							if (nonKandinskyCount > 0)
								throw new Exception("More than one non Kandinsky edge !");
							nonKandinskyCount++;
						}
					}
				}
				nodeCursor.Advance();
			}
			INodeCursor bendCursor = Graph().GetNodeCursor();
			while (bendCursor.IsValid)
			{
				Vertex bend = bendCursor.Node;
				if (IsReflex(bend))
				{
					int assigned = 0;
					IEdgeCursor outCursor = bend.EnumerateOutEdgeList();
					while (outCursor.IsValid)
					{
						Edge outEdge = outCursor.Edge;
						if (flags[outEdge.Index]) 
							assigned++;
						outCursor.Advance();
					}
					if (assigned > 1)
						throw new Exception("Bend: " + bend + " is assigned to two zero-degree angles !");
				}
				bendCursor.Advance();
			}
		}

		/// <summary>
		/// Registers the edge map, and the node map only when it exists; marked edges are removed
		/// only from an embedding built by this object.
		/// </summary>
		public virtual void ApplyChanges()
		{
			this.Graph().RegisterEdgeMap(edgeDataMap);
			if (recoverer == null)
				this.Graph().RegisterNodeMap(nodeDataMap);
			if (ownsEmbedding)
				this.embedding.RemoveMarkedEdges();
		}

		/// <summary>
		/// Adds shape length minus one over every edge and halves the sum, since an edge and its
		/// twin have shapes of equal length: two shapes of length 3 give (2 + 2) / 2 = 2.
		/// </summary>
		public virtual int BendCount()
        {
			int count = 0;
			IEdgeCursor edgeCursor = Graph().GetEdgeCursor();
			while (edgeCursor.IsValid)
            {
                Edge edge = edgeCursor.Edge;
                count += GetShape(edge).Length - 1;
				edgeCursor.Advance();
            }
			return count / 2;
        }

		public virtual string DescribeNodeEdges()
		{
			StringBuilder builder = new StringBuilder();
			for (INodeCursor nodeCursor = Graph().GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
            {
				IEdgeCursor edgeCursor = nodeCursor.Node.EnumerateInEdgeList();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					builder.Append(edge + ": " + GetShape(edge) + "\n");
					edgeCursor.Advance();
				}
            }
          
		return builder.ToString();
		}

		public virtual string DescribeEdgeAngles()
		{
			StringBuilder builder = new StringBuilder();
			IEdgeCursor edgeCursor = Graph().GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				builder.Append(edge + ": " + GetAngle(edge) + "\n");
				edgeCursor.Advance();
			}
			return builder.ToString();
		}

		/// <summary>
		/// Creates and stores a NodeData the first time a node is read, so a node never set reads
		/// as flat.
		/// </summary>
		protected virtual NodeData GetNodeData(Vertex node)
		{
			NodeData data = (NodeData) this.nodeDataMap.GetValue(node);
		
			if (data == null) 
			{
				data = this.CreateNodeData();
				this.nodeDataMap.SetObject(node, data);
			}

			return data;
		}

		protected virtual NodeData CreateNodeData()
		{
			return new NodeData();
		}

		/// <summary>
		/// Creates and stores an EdgeData on first access, so getters on a new edge return the
		/// defaults: angle 0, null shape, rank int.MinValue, weight 1.0.
		/// </summary>
		protected virtual EdgeData GetEdgeData(Edge edge)
		{
			EdgeData data = (EdgeData) this.edgeDataMap.GetValue(edge);
			if (data == null)
			{
				data = this.CreateEdgeData();
				this.edgeDataMap.SetObject(edge, data);
			}
			return data;
		}

		protected virtual EdgeData CreateEdgeData()
		{
			return new EdgeData(this);
		}

		static OrthogonalRepresentation() {
			epsilon = 0.001;
		}
		public class NodeData
		{
			private int flag;
            
			
			internal virtual int Flag()
			{
				return this.flag;
			}
			
			internal virtual void SetFlag(int value)
            {
				this.flag = value;
            }
		}

		public class EdgeData: EdgeRecoverer.EdgeInfo
		{
			private int angle;
			/// <summary>
			/// int.MinValue is the sentinel HasRank tests for.
			/// </summary>
			private int rank = int.MinValue;
			private string shape;
			private double weight = 1.0;
			internal int minLevel, maxLevel;
			readonly OrthogonalRepresentation owner;
		
			public virtual int Angle()
			{
				return this.angle;
			}

			public virtual void SetAngle(int value)
			{
				this.angle = value;
			}
			public virtual string Shape()
			{
				return this.shape;
			}
			public virtual void SetShape(string value)
			{
				this.shape = value;
			}
			public virtual int Rank()
			{
				return this.rank;
			}
			public virtual void SetRank(int value)
			{
				this.rank = value;
			}
			public virtual double Weight()
			{
				return this.weight;
			}
			public virtual void SetWeight(double value)
			{
				this.weight = value;
			}

			internal EdgeData(OrthogonalRepresentation owner)
			{
				this.owner = owner;
			}
		}
	}
}
