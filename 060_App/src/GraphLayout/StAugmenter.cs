/*
 * Adds edges to a planar embedding until the labels held by an EdgeOrientation describe a graph
 * with one source and one sink. Augment checks connectivity, picks the outer face from angle
 * counts, then repeatedly lets SaturateFace pop a face from a work list and insert one edge into
 * it. Each insertion pushes both resulting faces back, and AugmentOuterFace finishes the outer
 * face. Corners where the two face edges carry different labels are classed L or S from the node's
 * stored first edges, and letter patterns decide where edges go. AddedEdges, GlobalSource and
 * GlobalSink throw until Augment sets the augmented flag.
 */
using System;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
	internal class StAugmenter {
		/// <summary>
		/// Node classes matching the values written into nodeLabels and the directions array below.
		/// </summary>
		public const int SourceLabel = 0;

		public const int InternalLabel = 1;

		public const int SinkLabel = 2;

		/// <summary>
		/// Edge label values as read from EdgeOrientation: 1 counts as incoming and 2 as outgoing.
		/// </summary>
		public const int IncomingDirection = 1;

		public const int NeutralDirection = 0;

		public const int OutgoingDirection = 2;
		
		private EdgeRecoverer planarMap;
		
		private Graph2 graph;
		
		/// <summary>
		/// Every edge inserted by SaturateFace or AugmentOuterFace, in insertion order; twins are
		/// not added.
		/// </summary>
		private EdgeList2 addedEdges;
		
		/// <summary>
		/// Set by Augment just before Validate; the three accessors check it.
		/// </summary>
		private bool augmented;
		
		private EdgeOrientation orientation;
		
		/// <summary>
		/// Set when AugmentOuterFace connects a source or sink corner, then overwritten wherever
		/// FindGlobalSourceAndSink finds a matching node.
		/// </summary>
		private Vertex globalSource = null;
		
		private Vertex globalSink = null;

		public StAugmenter( EdgeRecoverer planarMap, EdgeOrientation orientation )
		{
			this.orientation = orientation;
			this.planarMap = planarMap;
			graph = planarMap.Graph();
			addedEdges = new EdgeList2();
			augmented = false;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual EdgeList2 AddedEdges()
		{
			if (augmented) {
				return addedEdges;
			}
			throw new Exception( "Invalid Execution Order: call 'assignUpward' first!" );
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual Vertex GlobalSource()
		{
			if (augmented) {
				return globalSource;
			}
			throw new Exception( "Invalid Execution Order: call 'assignUpward' first!" );
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual Vertex GlobalSink()
		{
			if (augmented) {
				return globalSink;
			}
			throw new Exception( "Invalid Execution Order: call 'assignUpward' first!" );
		}

		public virtual void Augment()
		{
			ObjectLinkedList pendingFaces = new ObjectLinkedList();
			Logger.TraceLineAtLevel( this, 0, "STARTING ST-AUGMENTATION" );
			// A disconnected graph is rejected before any edge is added.
			if (!ComponentAlgorithms.IsConnected( graph )) {
				throw new Exception( "graph is not connected: cannot handle this yet!" );
			}
			// Runs first so that OuterFace is set when SaturateFace compares faces against it.
			DetermineOuterFace();

			// Queues the faces that exist now; faces created later are queued by SaturateFace
			// itself.
			for (IDescriptor faces = planarMap.EnumerateFaces(); faces.IsValid; faces.Advance()) {
				pendingFaces.Add( faces.GetEntry() );
			}
			while (!pendingFaces.Empty) {
				// OuterFace is re-read on each pass, because an insertion into the outer face
				// moves it. The loop ends once no queued face remains.
				SaturateFace( pendingFaces, planarMap.OuterFace() );
			}
			AugmentOuterFace();
			FindGlobalSourceAndSink();
			augmented = true;
			Validate();
		}

		private void AugmentOuterFace()
		{
			EdgeList2 forwardEdges = new EdgeList2();
			EdgeList2 backwardEdges = new EdgeList2();
			EdgeList2 reverseEdges = new EdgeList2();
			Logger.TraceLineAtLevel( this, 0, "AUGMENTING OUTER FACE" );

			IMutableStore nodeLabels;
			// Each pass rebuilds the corner list of the current outer face and adds at most one
			// edge. Passes repeat until the L/S sequence holds no LSL.
			for( ; ; ) {
				ObjectList nodes = new ObjectList();
				ObjectList edges = new ObjectList();
				string sequence = string.Empty;
				// A fresh node map is built on each pass; only the map from the last pass reaches
				// RegisterNodeMap at the end.
				nodeLabels = graph.CreateNodeMap();
				IEdgeCursor cursor = planarMap.OuterFace().GetCursor();
				Edge firstEdge = cursor.Edge;

				// Walks the face cyclically from firstEdge. Each step looks at the corner at
				// inEdge's target between inEdge and the next face edge, and the walk stops once
				// that next edge is firstEdge again.
				while (cursor.IsValid) {
					var inEdge = cursor.Edge;
					var node = inEdge.Target;
					int inDirection = orientation.GetEdgeLabel( inEdge );
					cursor.MoveForwardWrap();

					var outEdge = cursor.Edge;
					int outDirection = orientation.GetEdgeLabel( outEdge );
					Logger.TraceLineAtLevel( this, 1, "currentNode: " + node );
					Logger.TraceLineAtLevel( this, 1, "  inedge: " + inEdge + " direction: " + inDirection );
					Logger.TraceLineAtLevel( this, 1, "  outedge: " + outEdge + "  direction: " + outDirection );

					// Only corners where the label changes are recorded. The letter is L when
					// outEdge is the stored first incoming edge of its source (in label 1) or its
					// first outgoing edge (otherwise), and S in all other cases.
					if (inDirection != outDirection) {
						if (inDirection == 1) {
							if (outEdge == orientation.GetFirstIncoming( outEdge.Source )) {
								sequence = UtilityHelpers.ConcatStrings( sequence, "L" );
								Logger.TraceLineAtLevel( this, 2, "  1.1 angle is large" );
							} else {
								sequence = UtilityHelpers.ConcatStrings( sequence, "S" );
								Logger.TraceLineAtLevel( this, 2, "  1.2 angle is small" );
							}
						} else if (outEdge == orientation.GetFirstOutgoing( outEdge.Source )) {
							sequence = UtilityHelpers.ConcatStrings( sequence, "L" );
							Logger.TraceLineAtLevel( this, 2, "  2.1 angle is large" );
						} else {
							sequence = UtilityHelpers.ConcatStrings( sequence, "S" );
							Logger.TraceLineAtLevel( this, 2, "  2.2 angle is small" );
						}

						// Classifies the corner node by its edge labels: only label 2 gives class
						// 2, only label 1 gives 0, and a mix or no labelled edge gives 1.
						int incomingCount = 0;
						int outgoingCount = 0;
						IEdgeCursor nodeEdges = node.EnumerateInEdgeList();
						while (nodeEdges.IsValid) {
							int label = orientation.GetEdgeLabel( nodeEdges.Edge );
							if (label == 1) {
								incomingCount++;
							} else if (label == 2) {
								outgoingCount++;
							}
							nodeEdges.Advance();
						}

						if (incomingCount == 0 && outgoingCount > 0) {
							Logger.TraceLineAtLevel( this, 0, node + " is SINK" );
							nodeLabels.SetInt( node, 2 );
						} else if (incomingCount > 0 && outgoingCount == 0) {
							Logger.TraceLineAtLevel( this, 0, node + " is SOURCE" );
							nodeLabels.SetInt( node, 0 );
						} else {
							Logger.TraceLineAtLevel( this, 0, node + " is INTERNAL NODE" );
							nodeLabels.SetInt( node, 1 );
						}
						nodes.Add( node );
						edges.Add( inEdge );
					} else {
						Logger.TraceLineAtLevel( this, 0, node + " is an INTERNAL NODE" );
					}
					if (outEdge == firstEdge)
					{
						break;
					}
				}
				// Repeats the first two corners at the end, and the sequence is extended the same
				// way, so a pattern wrapping past the last corner is still found. With four
				// corners, LSL starting at index 3 uses nodes[3] and nodes[5], which is nodes[1].
				nodes.Add( nodes.GetElementAt( 0 ) );
				edges.Add( edges.GetElementAt( 0 ) );
				nodes.Add( nodes.GetElementAt( 1 ) );
				edges.Add( edges.GetElementAt( 1 ) );
				sequence = UtilityHelpers.ConcatStrings( sequence, UtilityHelpers.SubstringBetween( sequence, 0, 2 ) );
				Logger.TraceLineAtLevel( this, 0, "*** lSymbolSequence: " + sequence );
				int index = sequence.IndexOf( "LSL" );
				if (index == -1) {
					break;
				}
				Logger.TraceLineAtLevel( this, 0, "startindex: " + index );
				// The corners at index and index+2 are joined, skipping the S corner between them.
				var first = (Vertex)nodes.GetElementAt( index );
				var second = (Vertex)nodes.GetElementAt( index + 2 );
				var firstFaceEdge = (Edge)edges.GetElementAt( index );
				var secondFaceEdge = (Edge)edges.GetElementAt( index + 2 );
				// If the first node is class 0, the edge runs first to second, first becomes
				// globalSource, and the outer face becomes the new edge's face. Otherwise the edge
				// runs second to first, first becomes globalSink, and the outer face becomes the
				// twin's face. Either way the new edge gets label 1 and its twin label 2.
				if (nodeLabels.GetIntValue( first ) == 0) {
					Edge newEdge = graph.CreateEdge( first, second );
					planarMap.MarkOriginalEdge( newEdge );
					planarMap.SplitFace( planarMap.OuterFace(), newEdge, firstFaceEdge, secondFaceEdge );
					orientation.SetEdgeLabel( newEdge, 1 );
					orientation.SetEdgeLabel( planarMap.GetTwin( newEdge ), 2 );
					planarMap.SetOuterFace( planarMap.GetFace( newEdge ) );
					orientation.SetFirstOutgoing( first, newEdge );
					orientation.SetFirstIncoming( second, planarMap.GetTwin( newEdge ) );
					reverseEdges.Add( planarMap.GetTwin( newEdge ) );
					addedEdges.Add( newEdge );
					forwardEdges.Add( newEdge );
					globalSource = first;
					Logger.TraceLineAtLevel( this, 0, "connected " + first + " with " + second );
					nodeLabels.SetInt( second, 1 );
				} else {
					Edge newEdge = graph.CreateEdge( second, first );
					planarMap.MarkOriginalEdge( newEdge );
					planarMap.SplitFace( planarMap.OuterFace(), newEdge, firstFaceEdge, secondFaceEdge );
					orientation.SetEdgeLabel( newEdge, 1 );
					orientation.SetEdgeLabel( planarMap.GetTwin( newEdge ), 2 );
					planarMap.SetOuterFace( planarMap.GetFace( planarMap.GetTwin( newEdge ) ) );
					orientation.SetFirstOutgoing( second, newEdge );
					orientation.SetFirstIncoming( first, planarMap.GetTwin( newEdge ) );
					reverseEdges.Add( planarMap.GetTwin( newEdge ) );
					addedEdges.Add( newEdge );
					backwardEdges.Add( newEdge );
					globalSink = first;
					Logger.TraceLineAtLevel( this, 0, "connected " + second + " with " + first );
					nodeLabels.SetInt( first, 1 );
				}
			}

			// After the loop, the labels of all inserted edges are set to 1 and their twins to 2
			// again, before RunEmbedding.
			IEdgeCursor forwardCursor = forwardEdges.GetCursor2();
			while (forwardCursor.IsValid) {
				orientation.SetEdgeLabel( forwardCursor.Edge, 1 );
				forwardCursor.Advance();
			}
			IEdgeCursor backwardCursor = backwardEdges.GetCursor2();
			while (backwardCursor.IsValid) {
				orientation.SetEdgeLabel( backwardCursor.Edge, 1 );
				backwardCursor.Advance();
			}
			IEdgeCursor reverseCursor = reverseEdges.GetCursor2();
			while (reverseCursor.IsValid) {
				orientation.SetEdgeLabel( reverseCursor.Edge, 2 );
				reverseCursor.Advance();
			}
			planarMap.RunEmbedding();
			graph.RegisterNodeMap( nodeLabels );
		}

		/// <summary>
		/// Scans every node. One whose labelled edges are all label 2 becomes globalSink, and one
		/// whose edges are all label 1 becomes globalSource. When several match, the last in node
		/// order wins; when none match, the values from AugmentOuterFace remain.
		/// </summary>
		private void FindGlobalSourceAndSink()
		{
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid) {
				int incomingCount = 0;
				int outgoingCount = 0;
				Vertex node = nodes.Node;
				IEdgeCursor edges = node.EnumerateInEdgeList();
				while (edges.IsValid) {
					int label = orientation.GetEdgeLabel( edges.Edge );
					if (label == 1) {
						incomingCount++;
					} else if (label == 2) {
						outgoingCount++;
					}
					edges.Advance();
				}

				if (incomingCount == 0 && outgoingCount > 0) {
					globalSink = node;
				} else if (incomingCount > 0 && outgoingCount == 0) {
					globalSource = node;
				}
				nodes.Advance();
			}
		}

		/// <summary>
		/// For every face, counts L and S corners by the same rule as SaturateFace and takes L
		/// minus S. A sum of -2 marks an internal face, 2 an external face that becomes the outer
		/// face, and anything else throws. For example, 1 L and 3 S gives -2, an internal face. If
		/// several faces sum to 2, the last one enumerated is kept.
		/// </summary>
		private void DetermineOuterFace()
		{
			IDescriptor faces = planarMap.EnumerateFaces();
			while (faces.IsValid) {
				int largeCount = 0;
				int smallCount = 0;
				IEdgeCursor cursor = faces.GetEntry().GetCursor();
				Edge firstEdge = cursor.Edge;
				while (cursor.IsValid) {
					Edge inEdge = cursor.Edge;
					int inDirection = orientation.GetEdgeLabel( inEdge );
					cursor.MoveForwardWrap();
					Edge outEdge = cursor.Edge;
					int outDirection = orientation.GetEdgeLabel( outEdge );
					if (inDirection != outDirection) {
						if (inDirection == 1) {
							if (outEdge == orientation.GetFirstIncoming( outEdge.Source )) {
								largeCount++;
							} else {
								smallCount++;
							}
						} else {
							if (outEdge == orientation.GetFirstOutgoing( outEdge.Source )) {
								largeCount++;
							} else {
								smallCount++;
							}
						}
					}

					if (outEdge == firstEdge) {
						break;
					}
				}
				int angleSum = largeCount - smallCount;
				if (angleSum == -2) {
					Logger.TraceLineAtLevel( this, 0, "Face " + faces.GetEntry() + " is internal !" );
				} else {
					if (angleSum != 2) {
						throw new Exception( string.Concat( new object[]
						{
							"sum of angles (",
							angleSum,
							") (L: ",
							largeCount,
							" S: ",
							smallCount,
							") wrong in face: ",
							faces.GetEntry()
						} ) );
					}
					Logger.TraceLineAtLevel( this, 0, "Face " + faces.GetEntry() + " is external !" );
					planarMap.SetOuterFace( faces.GetEntry() );
				}
				faces.Advance();
			}
		}

		private void SaturateFace( ObjectLinkedList pendingFaces, Face outerFace )
		{
			int sourceCount = 0;
			int sinkCount = 0;
			int largeCount = 0;
			int smallCount = 0;
			// Removes the face being worked on from the queue; an insertion queues the two faces
			// it creates.
			Face face = (Face)pendingFaces.PopFirst();
			Vertex node = null;
			IEdgeCursor cursor = face.GetCursor();
			var firstEdge = cursor.Edge;
			
			// The two extra slots hold copies of the first two corners for wrap-around matching.
			var nodes = new Vertex[cursor.Size + 2];
			var edges = new Edge[cursor.Size + 2];
			var directions = new int[cursor.Size + 2];

			int count = 0;
			string angleSequence = string.Empty;
			Logger.TraceLineAtLevel( this, 0, "\nSATURATE FACE: " + face );
			
			while (cursor.IsValid) {
				Edge inEdge = cursor.Edge;
				node = inEdge.Target;
				int inDirection = orientation.GetEdgeLabel( inEdge );
				cursor.MoveForwardWrap();
				Edge outEdge = cursor.Edge;
				int outDirection = orientation.GetEdgeLabel( outEdge );
				// When the incoming label is 1, the corner counts as a sink (direction 2);
				// otherwise it counts as a source (direction 0).
				if (inDirection != outDirection) {
					if (inDirection == 1) {
						if (outEdge == orientation.GetFirstIncoming( outEdge.Source )) {
							angleSequence = UtilityHelpers.ConcatStrings( angleSequence, "L" );
							largeCount++;
						} else {
							angleSequence = UtilityHelpers.ConcatStrings( angleSequence, "S" );
							smallCount++;
						}
						directions[count] = 2;
						sinkCount++;
					} else {
						if (outEdge == orientation.GetFirstOutgoing( outEdge.Source )) {
							angleSequence = UtilityHelpers.ConcatStrings( angleSequence, "L" );
							largeCount++;
						} else {
							angleSequence = UtilityHelpers.ConcatStrings( angleSequence, "S" );
							smallCount++;
						}
						directions[count] = 0;
						sourceCount++;
					}
					nodes[count] = node;
					edges[count] = inEdge;
					count++;
				}

				if (outEdge == firstEdge)
				{
					break;
				}
			}
			
			// Internal faces must have |L - S| = 2, while the outer face is exempt. For example, 3
			// L and 1 S gives 2 and passes, but 2 L and 2 S gives 0 and throws.
			int angleSum = Math.Abs( largeCount - smallCount );
			if (angleSum != 2 && face != outerFace) {
				throw new Exception( string.Concat( new object[]
				{
						"sum of angles (",
						angleSum,
						") (L: ",
						largeCount,
						" S: ",
						smallCount,
						") wrong in face: ",
						face
				} ) );
			}
			// A face with a single source corner and a single sink corner needs no new edge.
			if (sourceCount == 1 && sinkCount == 1) {
				Logger.TraceLineAtLevel( this, 0, "only one source and one sink -> face saturation not necessary!" );
				return;
			}

			// Copies corners 0 and 1 into slots n and n+1, where n is the corner count, matching
			// the two letters appended to the sequence. An LSS starting at one of the last two
			// corners then ends on one of these copies.
			nodes[count] = nodes[0];
			edges[count] = edges[0];
			directions[count] = directions[0];
			count++;
			nodes[count] = nodes[1];
			edges[count] = edges[1];
			directions[count] = directions[1];
			angleSequence = UtilityHelpers.ConcatStrings( angleSequence, UtilityHelpers.SubstringBetween( angleSequence, 0, 2 ) );
			// The first LSS found decides the edge, which joins the node at the L corner with the
			// node two corners further on.
			int startIndex = angleSequence.IndexOf( "LSS" );
			if (startIndex != -1) {
				int endIndex = startIndex + 2;
				var upwardEdges = new EdgeList2();
				var downwardEdges = new EdgeList2();
				var startNode = nodes[startIndex];
				var endNode = nodes[endIndex];
				var startEdge = edges[startIndex];
				var endEdge = edges[endIndex];
				int direction = directions[startIndex];
				Edge newEdge = null;
				// At a source corner, the edge runs from endNode to startNode and its twin becomes
				// startNode's first incoming edge. At a sink corner, it runs from startNode and
				// becomes startNode's first outgoing edge.
				if (direction == 0) {
					newEdge = graph.CreateEdge( endNode, startNode );
				} else {
					newEdge = graph.CreateEdge( startNode, endNode );
				}
				planarMap.MarkOriginalEdge( newEdge );
				// SplitFace returns the faces on the two sides of the new edge, and both are
				// queued again below.
				Face[] splitFaces = planarMap.SplitFace( face, newEdge, startEdge, endEdge );
				if (direction == 0) {
					orientation.SetFirstIncoming( startNode, planarMap.GetTwin( newEdge ) );
					// If the outer face was split, it moves to the face of the twin (source
					// corner) or of the new edge (sink corner).
					if (face == outerFace) {
						planarMap.SetOuterFace( planarMap.GetFace( planarMap.GetTwin( newEdge ) ) );
					}
				} else {
					orientation.SetFirstOutgoing( startNode, newEdge );
					if (face == outerFace) {
						planarMap.SetOuterFace( planarMap.GetFace( newEdge ) );
					}
				}
				// The new edge gets label 1 and its twin label 2, whichever way the edge was
				// created.
				orientation.SetEdgeLabel( newEdge, 1 );
				orientation.SetEdgeLabel( planarMap.GetTwin( newEdge ), 2 );
				Logger.TraceLineAtLevel( this, 0, "  inserted edge " + newEdge + " direction " + orientation.GetEdgeLabel( newEdge ) );
				Logger.TraceLineAtLevel( this, 0, "  reverse edge  " + planarMap.GetTwin( newEdge ) + " direction " + orientation.GetEdgeLabel( planarMap.GetTwin( newEdge ) ) );
				pendingFaces.Add( splitFaces[0] );
				pendingFaces.Add( splitFaces[1] );
				addedEdges.Add( newEdge );
				upwardEdges.Add( newEdge );
				downwardEdges.Add( planarMap.GetTwin( newEdge ) );
				IEdgeCursor upwardCursor = upwardEdges.GetCursor2();
				while (upwardCursor.IsValid) {
					orientation.SetEdgeLabel( upwardCursor.Edge, 1 );
					upwardCursor.Advance();
				}
				IEdgeCursor downwardCursor = downwardEdges.GetCursor2();
				while (downwardCursor.IsValid) {
					orientation.SetEdgeLabel( downwardCursor.Edge, 2 );
					downwardCursor.Advance();
				}
			} else if (face != outerFace) {
				throw new Exception( string.Concat( new object[]
				{
						"LSS not found in ",
						face,
						" Sequence is ",
						angleSequence
				} ) );
			}
		}

		/// <summary>
		/// Checks the st-graph labels, then embedding validity, then that both global nodes are
		/// set; the first failing check throws.
		/// </summary>
		private void Validate()
		{
			if (!orientation.IsStGraph()) {
				throw new Exception( "No st-graph !" );
			}
			if (!planarMap.IsEmbeddingValid()) {
				throw new Exception( "Not planar !" );
			}
			if (globalSource == null) {
				throw new Exception( "No global source defined !" );
			}
			if (globalSink == null) {
				throw new Exception( "No global sink defined !" );
			}
		}
	}
}
