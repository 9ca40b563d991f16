using System;
using System.Collections;

namespace GraphLayout {
	/// <summary>
	/// Places the labels of edges in a layered layout. Labels of long edges are
	/// collected at the helper nodes of those edges, stacked around them and moved
	/// to their final positions once the helper nodes have been placed.
	/// </summary>
	internal class EdgeLabelPlacer
	{
		/// <summary>
		/// Assigned in the static constructor. The reversed comparer swaps its two arguments, which
		/// inverts every result of the forward one.
		/// </summary>
		private static IComparer forwardComparer;
		private static IComparer reversedComparer = new EdgeLabelPlacer.LabelPlacementComparer(true);
		private bool enabled = true;

		/// <summary>
		/// Inserts an extra layer after each layer that holds labeled edges (after
		/// every layer if disabled) and collects the labels of long edges at their
		/// helper nodes.
		/// </summary>
		/// <returns>the inserted layers, or null if the graph has no edge labels</returns>
		public virtual Collections.IObjectList PlaceLabels(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor) {

			// check since nothing has registered, i.e. no labels.
			if (!this.HasLabelModel(graph)) {
				return null;
			}
			
			// Holds the layers inserted below. They are returned so RestoreLabelPositions can
			// remove them again.
			Collections.IObjectList multiPageProcedures = new ObjectList(60);

			GraphAlgorithms.ITypedAccessor model = this.GetLabelMap(graph);

			// iterate through all layers
			for (int i = 0; i < layers.GetLayerCount(); i++) {
				App.Grid.Layout.ILayerList edgeSet = layers.GetLayer(i);
				// every layer is dirty when disabled
				bool isDirty = !this.enabled;
				// iterate through the nodes of the current layer and their
				// outgoing edges to find labels
				for (GraphAlgorithms.ChainLink e = edgeSet.List.FirstCell; e != null; e = e.GetPrevious()) {

					// One labelled edge is enough to insert a layer, so the rest of the layer is
					// not examined.
					if (isDirty) {
						break;
					}
						
					GraphAlgorithms.Vertex sourceNode = (GraphAlgorithms.Vertex)e.Info;
					App.Grid.Layout.INodeDescriptor sourceNodeData = lookup.GetNodeInfo(sourceNode);

					// Helper nodes are skipped here. Their labels are reached through the edge
					// that leads from a real node into the helper.
					if (sourceNodeData.Type == App.Grid.Layout.NodeKind.Dummy) {
						continue; // skip helpers
					}
						
					GraphAlgorithms.Edge outEdge = sourceNode.FirstOutEdge;
					while (outEdge != null) {
						if (isDirty) {
							break; // cancel loop, layer is marked as dirty
						}
						App.Grid.Layout.INodeDescriptor targetNodeData = lookup.GetNodeInfo(outEdge.Target);
						// get a label container for current edge
						App.Maps.LabelCandidate2[] labels;
						// An edge into a helper is part of a split long edge, so its labels are
						// stored on the associated original edge.
						if (targetNodeData.Type == App.Grid.Layout.NodeKind.Dummy) {
							labels = (App.Maps.LabelCandidate2[])model.GetValue(targetNodeData.AssociatedEdge);
						} else {
							labels = (App.Maps.LabelCandidate2[])model.GetValue(outEdge);
						}
						// check if edge has labels
						if (labels != null && labels.Length > 0) {
							isDirty = true;
							break;
						}
						outEdge = outEdge.NextOutEdge;	
					}
				}
				// dirty layer found, insert a new layer after it
				if ((!this.enabled || isDirty) && i < (layers.GetLayerCount() - 1)) {
					// increment, passing the inserted layer
					++i;
					multiPageProcedures.Add(editor.InsertLayer(true, i));
				}
			}

			// labels of helper nodes are not yet placed correctly
			GraphAlgorithms.Vertex[] helperNodes = new GraphAlgorithms.Vertex[layers.GetLayerCount()];
			// map is used to quickly store labels of nodes that have to be positioned around an helper node
			GraphAlgorithms.IMutableStore map = graph.CreateNodeMap();
			// Registered under a key built from the type name. RestoreLabelPositions builds the
			// same key to fetch this map, so both must stay in step.
			graph.SetDataProvider(this.GetType().FullName + ".map", map);

			// visit all edges to find helper node edges
			GraphAlgorithms.IEdgeCursor eit = graph.GetEdgeCursor();
			while(eit.IsValid) {
				GraphAlgorithms.Edge e = eit.Edge;
				App.Grid.Layout.INodeDescriptor sourceNodeData = lookup.GetNodeInfo(e.Source);
				App.Grid.Layout.INodeDescriptor targetNodeData = lookup.GetNodeInfo(e.Target);

				// Only the first edge of a chain goes from a real node into a helper, so each long
				// edge is handled once.
				if ((sourceNodeData.Type != App.Grid.Layout.NodeKind.Dummy) && (targetNodeData.Type == App.Grid.Layout.NodeKind.Dummy)) {
					// found source edge of a helper node
					GraphAlgorithms.Edge realEdge = targetNodeData.AssociatedEdge;
					App.Grid.Layout.IEdgeDescriptor realEdgeData = lookup.GetEdgeInfo(realEdge);
					App.Maps.LabelCandidate2[] labels = this.GetEdgeLabels(graph, realEdge);

					if (labels != null && labels.Length > 0) {
						// collect helper nodes
						int helpNodePos = 0;
						// collect helpers along edge
						GraphAlgorithms.Edge edge = e;
						App.Grid.Layout.INodeDescriptor targetNode = lookup.GetNodeInfo(edge.Target);
						while (targetNode.Type == App.Grid.Layout.NodeKind.Dummy) {
							GraphAlgorithms.Vertex helpNode = edge.Target;

							// Helpers in layers of any other type are passed over and do not
							// receive labels.
							sbyte type = (sbyte)layers.GetLayer(targetNode.Layer).Type;
							// collect only helpers in layers of type 0 or 1
							if ((type == 0) || (type == 1)) {
								helperNodes[helpNodePos++] = helpNode;
							}
							edge = helpNode.FirstOutEdge;
							targetNode = lookup.GetNodeInfo(edge.Target);
						}

						GraphAlgorithms.Vertex relevantHelper = null;
						// A labelled long edge must have at least one helper in a layer of type 0
						// or 1. Otherwise placement fails.
						if (helpNodePos >= 1) {
							bool reversed = realEdgeData.Reversed;

							for (int i = 0; i < labels.Length; i++) {
								// The low three bits pick the helper. Value 1 picks the first
								// helper along the edge's direction and 2 picks the last. Reversed
								// edges run their chain the other way, so the two ends swap.
								// Values 0 and 4 pick the middle helper, for example index 2 for
								// five helpers and also for four.
								switch (((sbyte)labels[i].PreferredPlacement) & 0x07) {
									case 1 : 
										relevantHelper = helperNodes[reversed ? helpNodePos - 1 : 0];
										break;
									case 2 : 
										relevantHelper = helperNodes[reversed ? 0 : helpNodePos - 1];
										break;
									case 0 :
									case 4 :
										relevantHelper = helperNodes[helpNodePos / 2];
										break;
									default :
										relevantHelper = helperNodes[0];
										break;
								}
								this.AddLabel(relevantHelper, labels[i], map);
							}
						} else {
							throw new System.InvalidOperationException(
									"Did not find edge label position");
						}
					}
				}
				eit.Advance();
			}
			            
			// set labels that have a preferred position
			this.PlaceHelperLabels(graph, lookup, map);
			
			return multiPageProcedures;
		}

		/// <summary>
		/// Retrieves the data provider that holds the labels of the edges.
		/// </summary>
		/// <param name = "graph">the graph to operate on</param>
		/// <returns>the label provider for edges</returns>
		protected virtual GraphAlgorithms.ITypedAccessor GetLabelMap(App.Maps.LayoutGraph graph) {
			return graph.GetDataProvider(App.Maps.LabelLayoutKeys.EdgeLabelLayoutKey);
		}

		/// <summary>
		/// Returns true if the degree of the given node is larger than zero and if the type
		/// of the data does not represent a helper node.
		/// </summary>
		/// <param name = "node">The node whose degree and data should be checked.</param>
		/// <param name = "data">The helper node information corresponding to the given node.</param>
		/// <returns>
		/// True if the degree of the node is larger than zero and if the type
		/// of the data does not represent a helper node.
		/// </returns>
		private bool IsRealConnectedNode(GraphAlgorithms.Vertex node, App.Grid.Layout.INodeDescriptor data) {
			return node.Degree > 0 && data.Type != App.Grid.Layout.NodeKind.Dummy && data.Type != App.Grid.Layout.NodeKind.Label;
		}

		/// <summary>
		/// Puts the provided label into a map of labels. The key is the given
		/// node. 
		/// </summary>
		/// <param name = "node">The node for which the label should be stored.</param>
		/// <param name = "label">The label that should be stored.</param>
		/// <param name = "map">
		/// The map to be used to store the label for further processing.
		/// </param>
		private void AddLabel(GraphAlgorithms.Vertex node, App.Maps.LabelCandidate2 label, GraphAlgorithms.IMutableStore map) {
			// attach label to appropriate node 
			Collections.IObjectList labelList = (Collections.IObjectList)map.GetValue(node);
			if (labelList == null) {
				labelList = new ObjectList(6);
				map.SetObject(node, labelList);
			}
			labelList.Add(label);
		}
		/// <summary>
		/// Returns the maximal width of the given list of labels.
		/// </summary>
		/// <param name = "items">the list of labels</param>
		/// <returns>the maximal width of this list</returns>
		internal virtual double GetMaxLabelWidth(Collections.IObjectList items) {
			double width = 0;
			// iterate through the list
			for (int i = 0; i < items.Count; i++) {
				width = System.Math.Max(((App.Maps.LabelCandidate2)items.GetElementAt(i)).Width, width);
			}
			return width;
		}

		/// <summary>
		///  Stacks the labels collected at each helper node and sizes the node to hold them.
		/// </summary>
		/// <param name = "graph">the graph with labels that should be set.</param>
		/// <param name = "lookup">the node and edge information of the layout.</param>
		/// <param name = "map">map that contains the labels collected per helper node.</param>
		private void PlaceHelperLabels(App.Maps.LayoutGraph graph, App.Grid.Layout.INodeLookup lookup, GraphAlgorithms.IMutableStore map) {
			Collections.IObjectList nLabels = new ObjectList(10);
			Collections.IObjectList sLabels = new ObjectList(10);
			Collections.IObjectList cLabels = new ObjectList(10);

			GraphAlgorithms.INodeCursor nit = graph.GetNodeCursor();
			while (nit.IsValid) {
				GraphAlgorithms.Vertex n = nit.Node;

				Collections.IObjectList labels = (Collections.IObjectList)map.GetValue(n);
				if (labels != null) {
					// now store each label in an array
					App.Maps.LabelCandidate2[] labelArr = (App.Maps.LabelCandidate2[])labels.CopyToTypedArray(new App.Maps.LabelCandidate2[labels.Count]);

					GraphAlgorithms.Edge realEdge = lookup.GetNodeInfo(n).AssociatedEdge;
					if (realEdge == null) {
						throw new System.InvalidOperationException(
							"realEdge == null: Cannot be!!!");
					}
					App.Grid.Layout.IEdgeDescriptor realEdgeData = lookup.GetEdgeInfo(realEdge);
					Boolean reversed = realEdgeData.Reversed;

					double maxWN = 0, maxWS = 0, maxWC = 0;
					for (int i = 0; i < labelArr.Length; i++) {
						App.Maps.LabelCandidate2 label = labelArr[i];
						// Bits 0x38 pick the lane: 0x10 is one side, 0x20 the other, and anything
						// else is the centre.
						int placement = (((sbyte)label.PreferredPlacement) & 0x38);
						if (placement == 0x10) {
							maxWN = System.Math.Max(maxWN, label.Width);
						} else if (placement == 0x20) {
							maxWS = System.Math.Max(maxWS, label.Width);
						} else {
							maxWC = System.Math.Max(maxWC, label.Width);
						}
					}
					//non-center labels on one side would affect center
					// labels, if too wide
					if (maxWC > maxWN * 2) {
						maxWN = maxWC / 2;
					}
					if (maxWC > maxWS * 2) {
						maxWS = maxWC / 2;
					}
					//find best placement
					sbyte[] flags = new sbyte[] { 1, 4, 0, 2 };
					double minHeight = 0;
					// A reversed edge has its sides mirrored, so the lane widths swap.
					if (reversed) {
						double kw = maxWN;
						maxWN = maxWS;
						maxWS = kw;
					}
					for (int j = 0; j < flags.Length; j++) {
						//put labels in one of two lanes or the center
						nLabels.Clear();
						sLabels.Clear();
						cLabels.Clear();
						for (int i = 0; i < labelArr.Length; i++) {
							App.Maps.LabelCandidate2 label = labelArr[i];
							int placement = (((sbyte)label.PreferredPlacement)
									& 0x07);
							if (placement == flags[j]) {
								int type = (((sbyte)label.PreferredPlacement)
										& 0x38);
								switch (type) {
									case 0x20 : {
										sLabels.Add(label);
										break;
									}
									case 0x10 : {
										nLabels.Add(label);
										break;
									}
									default : {
										cLabels.Add(label);
										break;
									}
								}
							}
						}
						//place labels
						double tyMinN = minHeight;
						double tyMinS = minHeight;
						Collections.IObjectList firstLane = nLabels;
						Collections.IObjectList secondLane = sLabels;
						if (reversed) {
							firstLane = sLabels;
							secondLane = nLabels;
						}
						for (int i = 0; i < firstLane.Count; i++) {
							App.Maps.LabelCandidate2 nLabel = (App.Maps.LabelCandidate2)firstLane.GetElementAt(i);
							// The lane boundary sits at x = maxWS. First-lane labels extend right
							// from it and second-lane labels end at it.
							nLabel.SetPosition(maxWS, tyMinN);
							tyMinN += nLabel.Height; //add label height
							// to next Ymin
						}
						for (int i = 0; i < secondLane.Count; i++) {
							App.Maps.LabelCandidate2 sLabel = (App.Maps.LabelCandidate2)secondLane.GetElementAt(i);
							sLabel.SetPosition(maxWS - sLabel.Width, tyMinS);
							tyMinS += sLabel.Height;
						}
						// Both lanes share the rows below, so the next group starts under the
						// taller lane.
						minHeight = System.Math.Max(tyMinN, tyMinS);
						// place center labels below
						for (int i = 0; i < cLabels.Count; i++) {
							App.Maps.LabelCandidate2 cLabel = (App.Maps.LabelCandidate2)cLabels.GetElementAt(i);
							// Centre labels are horizontally centred on the lane boundary.
							cLabel.SetPosition(maxWS - cLabel.Width / 2, minHeight);
							minHeight += cLabel.Height;
						}
					}
					//inform about dimension
					graph.SetSize(n, maxWN + maxWS, minHeight);
					//directly place tail and head points
					App.Geometry.Point2 newTail = new App.Geometry.Point2(-(maxWN + maxWS) / 2 + maxWS,
							-minHeight / 2);
					graph.SetTargetPoint(n.FirstInEdge, newTail);					
					App.Geometry.Point2 newHead = new App.Geometry.Point2(-(maxWN + maxWS) / 2 + maxWS,
							minHeight / 2);
					graph.SetSourcePoint(n.FirstOutEdge, newHead);					

					//invert positions if the edge is reversed
					if (reversed) {
						for (int i = 0; i < labelArr.Length; i++) {
							App.Maps.LabelCandidate2 ll = labelArr[i];
							// Mirrors the stack vertically: y becomes height - labelHeight - y, so
							// the order reads along the reversed edge.
							ll.SetPosition(ll.X, minHeight - ll.Height - ll.Y);
						}
					}
				}
				nit.Advance();
			}
		}

		/// <summary>
		/// Retrieves the labels of the given edge.
		/// </summary>
		/// <param name = "graph">the graph to operate on</param>
		/// <param name = "edge">the edge whose labels should be retrieved</param>
		/// <returns>the labels of the edge, or null if there is no label provider</returns>
		public virtual App.Maps.LabelCandidate2[] GetEdgeLabels(App.Maps.LayoutGraph graph, GraphAlgorithms.Edge edge) {
			GraphAlgorithms.ITypedAccessor model = this.GetLabelMap(graph);
			if (model == null) {
				return null;
			}
			return (App.Maps.LabelCandidate2[])model.GetValue(edge);
		}

		/// <summary>
		/// Retrieves the labels stored for the given node.
		/// </summary>
		/// <param name = "node">The owner of the requested labels.</param>
		/// <param name = "map">
		/// The map that is used to store the labels with their corresponding owning
		/// nodes.
		/// </param>
		/// <returns>
		/// The labels for the node, which have been stored in the map.
		/// </returns>
		private App.Maps.LabelCandidate2[] GetStoredLabels(GraphAlgorithms.Vertex node, GraphAlgorithms.IMutableStore map) {
			Collections.IObjectList labelList = (Collections.IObjectList)map.GetValue(node);
			if (labelList != null) {
				App.Maps.LabelCandidate2[] labelArray = (App.Maps.LabelCandidate2[])labelList.CopyToTypedArray(new App.Maps.LabelCandidate2[labelList.Count]);
				return labelArray;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Determines whether the graph provides edge labels.
		/// </summary>
		/// <param name = "graph">the graph to operate on</param>
		/// <returns>
		/// true if a label provider is registered; false otherwise
		/// </returns>
		private bool HasLabelModel(App.Maps.LayoutGraph graph) {
			GraphAlgorithms.ITypedAccessor nodeEgdeModel = this.GetLabelMap(graph);
			return nodeEgdeModel != null;
		}

		/// <summary>
		/// Moves the labels collected at the helper nodes to absolute positions,
		/// restores the helper nodes and removes the inserted layers.
		/// </summary>
		/// <param name = "insertedLayers">the layers returned by PlaceLabels</param>
		public virtual void RestoreLabelPositions(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor, Collections.IObjectList insertedLayers) {
			// check if labels should be considered at all
			if (!this.HasLabelModel(graph)) {
				return;
			}
			// Must match the key used when the map was registered in PlaceLabels.
			string mapKey = this.GetType().FullName + ".map";
			GraphAlgorithms.IMutableStore map = (GraphAlgorithms.IMutableStore) graph.GetDataProvider(mapKey);
			// The provider is removed before the loop, but the local reference keeps the map
			// usable.
			graph.RemoveDataProvider(mapKey);
			// visit all helper nodes
			GraphAlgorithms.INodeCursor nit = graph.GetNodeCursor();
			while (nit.IsValid) {
				GraphAlgorithms.Vertex n = nit.Node;

				App.Maps.LabelCandidate2[] labels = this.GetStoredLabels(n, map);

				if (labels != null && labels.Length > 0) {
	
					GraphAlgorithms.Edge realEdge = lookup.GetNodeInfo(n).AssociatedEdge;
					if (realEdge == null) {
						throw new System.InvalidOperationException(
							"realEdge == null: Cannot be!!!");
					}
					App.Grid.Layout.IEdgeDescriptor realEdgeData = lookup.GetEdgeInfo(realEdge);

					// Label positions were relative to the helper box's corner until now. Adding
					// the box location makes them absolute.
					App.Maps.IRectangle l = graph.GetNodeLayout(n);
					double hx = l.X;
					double hy = l.Y;
					// move labels
					for (int i = 0; i < labels.Length; i++) {
						App.Maps.LabelCandidate2 label = labels[i];
						label.SetPosition(label.X + hx, label.Y + hy);
					}
					// move helper node to its position after routing
					double x = graph.GetTargetPointAbs(n.FirstInEdge).XCoord;
					double y = graph.GetY(n);
	
					// The box is shrunk to a point and both ports are reset, so the chain passes
					// straight through the helper location.
					l.SetSize(0, 0);
					graph.SetSourcePoint(n.FirstOutEdge, App.Geometry.Point2.Origin);
					graph.SetTargetPoint(n.FirstInEdge, App.Geometry.Point2.Origin);
					l.SetLocation(x, y);
	
				}
				nit.Advance();
			}
	
			// throw away the inserted layers.
			for (int i = 0; i < insertedLayers.Count; i++) {
				App.Grid.Layout.ILayerList layerToLayerTunnel = (App.Grid.Layout.ILayerList) insertedLayers.GetElementAt(i);
				layerToLayerTunnel.Remove();
			}
			graph.RegisterNodeMap(map);
		}

		/// <summary>
		/// Places the labels of all self loops along the horizontal segments at
		/// both ends of the loop.
		/// </summary>
		public virtual void PlaceSelfLoopLabels(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup) {
			// iterate through all edges
			GraphAlgorithms.IEdgeCursor eit = graph.GetEdgeCursor();
			while (eit.IsValid) {
				if (eit.Edge.SelfLoop) {
					GraphAlgorithms.Edge edge = eit.Edge;
					App.Maps.LabelCandidate2[] labelArray = this.GetEdgeLabels(graph, edge);

					if (labelArray != null) {
						// After sorting, labels with low bits 1 come first and those with 2 come
						// last. Within the same low bits, 0x10 labels precede 0x20 labels, which
						// precede the rest.
						ArraySorter.Sort(labelArray, EdgeLabelPlacer.forwardComparer);

						GraphAlgorithms.ObjectLinkedList pline = graph.GetPathPoints(edge);
						App.Geometry.Point2[] bendPoints = (App.Geometry.Point2[]) pline.CopyToTypedArray(new App.Geometry.Point2[pline.Count]);

						// first part : left side
						App.Geometry.Point2 reference = bendPoints[0];
						App.Geometry.Point2 position;
						for (int i = 1; i < bendPoints.Length; i++) {
							position = bendPoints[i];

							// Looks for the first horizontal segment when walking from the start
							// of the path. The second loop does the same from the end.
							if (reference.Y == position.Y) {
								this.PlaceLabelsAlongSegment(reference, position, labelArray, true);
								break;
							}
							reference = position;
						}
						// second part : right side
						reference = bendPoints[bendPoints.Length - 1];
						for (int i = bendPoints.Length - 2; 0 <= i; --i) {
							position = bendPoints[i];

							if (reference.Y == position.Y) {
								this.PlaceLabelsAlongSegment(reference, position, labelArray, false);
								break;
							}
							reference = position;
						}
					}
				}
				eit.Advance();
			}
		}

		/// <summary>
		/// Places the labels of all same-layer edges along the horizontal segments
		/// at both ends of each edge.
		/// </summary>
		public virtual void PlaceSameLayerLabels(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup) {
			for (int i = 0; i < layers.GetLayerCount(); ++i) {
				App.Grid.Layout.ILayerList edgeSet = layers.GetLayer(i);
				GraphAlgorithms.ChainLink l = edgeSet.SameLayerEdges.FirstCell;
				while (l != null) {
					GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)l.Info;
					App.Maps.LabelCandidate2[] labelArray = this.GetEdgeLabels(graph, edge);

					if (labelArray != null) {
						ArraySorter.Sort(labelArray, forwardComparer);

						GraphAlgorithms.ObjectLinkedList pline = graph.GetPathPoints(edge);
						App.Geometry.Point2[] bendPoints = (App.Geometry.Point2[])pline.CopyToTypedArray(new App.Geometry.Point2[pline.Count]);

						// first part : left side
						App.Geometry.Point2 reference = bendPoints[0];
						App.Geometry.Point2 position;
						for (int j = 1; j < bendPoints.Length; ++j) {
							position = bendPoints[j];

							if (reference.Y == position.Y) {
								this.PlaceLabelsAlongSegment(reference, position, labelArray, true);
								break;
							}
							reference = position;
						}
						// second part : right side
						reference = bendPoints[bendPoints.Length - 1];
						for (int j = bendPoints.Length - 2; 0 <= j; --j) {
							position = bendPoints[j];

							if (reference.Y == position.Y) {
								this.PlaceLabelsAlongSegment(reference, position, labelArray, false);
								break;
							}
							reference = position;
						}
					}
					l = l.GetPrevious();
				}
			}
		}

		/// <summary>
		/// Places labels one after another along a horizontal segment.
		/// </summary>
		internal virtual void PlaceLabelsAlongSegment(App.Geometry.Point2 start, App.Geometry.Point2 end, App.Maps.LabelCandidate2[] labels, Boolean fromStart) {
			Boolean goUp;
			// The direction along x decides whether labels are laid out to the right or to the
			// left. A gap of 10 is left before and between labels.
			if ( goUp = (start.X < end.X) ) {
				if (fromStart) {
					double x = start.X + 10;
					double y = start.Y;
					for (int j = 0; j < labels.Length; ++j) {
						App.Maps.LabelCandidate2 label = labels[j];
						// The forward pass stops at the first label with Specialized placement.
						// The backward pass covers only the trailing run of Specialized labels.
						if (label.PreferredPlacement == App.Maps.LabelPlacement2.Specialized) {
							break;
						}
						label.SetPosition(x, y - label.Height / 2);
						x += label.Width + 10;
					}
				} else {
					double x = start.X + 10;
					double y = start.Y;
					for (int j = labels.Length-1; 0 <= j; --j) {
						App.Maps.LabelCandidate2 label = labels[j];
						if (label.PreferredPlacement != App.Maps.LabelPlacement2.Specialized) {
							break;
						}
						var bounds = label.Bounds;
						label.SetPosition(x, y - label.Height / 2);
						x += label.Width + 10;
					}
				}
			} else {
				if (fromStart) {
					double x = start.X - 10;
					double y = start.Y;
					for (int j = 0; j < labels.Length; ++j) {
						App.Maps.LabelCandidate2 label = labels[j];
						if (label.PreferredPlacement == App.Maps.LabelPlacement2.Specialized) {
							break;
						}
						label.SetPosition(x - label.Width, y - label.Height / 2);
						x -= label.Width + 10;
					}
				} else {
					double x = start.X - 10;
					double y = start.Y;
					for (int j = labels.Length - 1; 0 <= j; --j) {
						App.Maps.LabelCandidate2 label = labels[j];
						if (label.PreferredPlacement != App.Maps.LabelPlacement2.Specialized) {
							break;
						}
						label.SetPosition(x - label.Width, y - label.Height / 2);
						x -= label.Width + 10;
					}
				}
			}
		}

		public virtual Boolean Enabled {
			get {
				return enabled;
			}
			set {
				this.enabled = value;
			}
		}

		static EdgeLabelPlacer() {
			forwardComparer = new EdgeLabelPlacer.LabelPlacementComparer(false);
		}

		internal sealed class LabelPlacementComparer : IComparer {
			internal Boolean reversed;

			internal LabelPlacementComparer(Boolean reversed) {
				this.reversed = reversed;
			}

			/// <summary>
			/// Orders labels first by the low three bits, then by the 0x38 bits when the low bits
			/// are equal. Labels with other low-bit values compare equal to each other.
			/// </summary>
			int IComparer.Compare(object x, object y) {
				int placementX;
				int placementY;

				if (reversed) {
					placementY = (sbyte) ((App.Maps.LabelCandidate2) x).PreferredPlacement;
					placementX = (sbyte) ((App.Maps.LabelCandidate2) y).PreferredPlacement;
				} else {
					placementX = (sbyte) ((App.Maps.LabelCandidate2) x).PreferredPlacement;
					placementY = (sbyte) ((App.Maps.LabelCandidate2) y).PreferredPlacement;
				}

				int p0 = placementX & 0x38;
				int p1 = placementY & 0x38;

				placementX &= 0x07;
				placementY &= 0x07;

				// At the same end, 0x10 labels go before 0x20 labels, which go before all others.
				if (placementX == placementY) {
					if (p0 == p1) {
						return 0;
					} else if (p0 == 0x10) {
						return -1;
					} else if (p1 == 0x10) {
						return 1;
					} else if (p0 == 0x20) {
						return -1;
					} else if (p1 == 0x20) {
						return 1;
					} else {
						return 0;
					}
				}

				// A label with low bits 1 sorts before anything else and one with 2 sorts after
				// anything else.
				if (placementX == 1) {
					return -1;
				} else if (placementX == 2) {
					return 1;
				} else if (placementY == 1) {
					return 1;
				} else if (placementY == 2) {
					return -1;
				} else {
					return 0;
				}
			}
		}
	}
}
