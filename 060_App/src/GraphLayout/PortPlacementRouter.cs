/*
 * Inserts extra layers of dummy nodes into a layered graph so that edge labels get space of their
 * own, sizes those dummies to hold the labels, and after node placement moves the labels to
 * absolute coordinates. RouteEdges must run first. It splits layers, records each node's layer
 * index in layerIndexMap, maps each new dummy to the edge it stands for in dummyEdgeMap, and fills
 * labelMap, which ArrangeLabelNodes reads to size nodes. ApplyOffsets later reads labelMap again,
 * translates labels by their node's position, lays the labels of listed edges and self-loops along
 * horizontal path segments, and registers labelMap with the graph.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using App.Geometry;
using App.Maps;
using Collections;
using GraphAlgorithms;
using Hierarchic.Layering;

namespace GraphLayout
{
	internal class PortPlacementRouter
	{
		private LayoutGraph graph;

		/// <summary>
		/// Node map created in RouteEdges: each label-holding dummy maps to an ObjectLinkedList of
		/// its LabelCandidate2 objects. ApplyOffsets and GetNodeLabels dereference it, so
		/// RouteEdges must have run before them.
		/// </summary>
		private IMutableStore labelMap;

		/// <summary>
		/// Together with an edge-label data provider on the graph, gates RouteEdges and
		/// ApplyOffsets through IsActive; false until SetEnabled is called.
		/// </summary>
		private bool enabled;

		/// <summary>
		/// Shared comparers; forwardComparer orders label arrays before they are laid along edge
		/// segments.
		/// </summary>
		private static IComparer forwardComparer;

		private static IComparer reverseComparer;

		/// <summary>
		/// Maps each node to its index in the list RouteEdges returns, stored as a boxed int, so
		/// that chain walks can look up layer types.
		/// </summary>
		private IMutableStore layerIndexMap;

		/// <summary>
		/// Maps a dummy node to the edge it stands for; a null value marks a real node. New label
		/// dummies are added here too.
		/// </summary>
		private IMutableStore dummyEdgeMap;

		/// <summary>
		/// Per edge, true flips which chain end a label goes to and mirrors the label stack
		/// vertically.
		/// </summary>
		private ITypedAccessor reversedEdges;

		/// <summary>
		/// When false, every layer but the last gets a label layer after it, whether or not it has
		/// labels.
		/// </summary>
		private bool considerPorts;

		public PortPlacementRouter(LayoutGraph graph, IMutableStore layerIndexMap, IMutableStore dummyEdgeMap, ITypedAccessor reversedEdges)
		{
			this.graph = graph;
			this.layerIndexMap = layerIndexMap;
			this.dummyEdgeMap = dummyEdgeMap;
			this.reversedEdges = reversedEdges;
			considerPorts = true;
		}

		[SpecialName]
		public virtual bool GetEnabled()
		{
			return enabled;
		}

		[SpecialName]
		public virtual void SetEnabled(bool value)
		{
			enabled = value;
		}

		/// <summary>
		/// Adds a label layer after each layer that has a real node with a labelled out-edge whose
		/// dummy chain touches no group layer, or after every layer but the last when considerPorts
		/// is false. Each edge leaving such a layer is split through a 1×1 dummy in the new layer.
		/// Then every label is assigned to one dummy on its edge's chain and those dummies are
		/// sized. Returns the input unchanged when inactive.
		/// </summary>
		public virtual NodeList[] RouteEdges(NodeList[] layers)
		{
			if (!IsActive())
			{
				return layers;
			}
			IMutableStore leftPointSets = DummyNodeFactory.CreateTypeMap(graph);
			// Position of each node within its own layer, indexed by node index; the two comparers
			// built on it are passed to SortEdges.
			int[] sequence = new int[graph.NodeCount];
			for (int i = 0; i < layers.Length; i++)
			{
				int position = 0;
				INodeCursor nodes = layers[i].GetNodeCursor();
				while (nodes.IsValid)
				{
					sequence[nodes.Node.Index] = position;
					nodes.Advance();
					position++;
				}
			}
			IComparer northwardComparer = new SequenceComparer(sequence, 0);
			IComparer southwardComparer = new SequenceComparer(sequence, 1);
			graph.SortEdges(southwardComparer, northwardComparer);
			ObjectLinkedList result = new ObjectLinkedList();
			object[] layerTypes = new object[layers.Length];
			// Layer types indexed like result. Inserting at result.Count - 1 below shifts the
			// later original entries, so the indices keep matching result.
			IObjectList types = new ObjectList(layers.Length * 2);
			for (int j = 0; j < layers.Length; j++)
			{
				types.Add(layerTypes[j] = DummyNodeFactory.DetermineLayerType(layers[j], leftPointSets));
			}
			for (int k = 0; k < layers.Length; k++)
			{
				NodeList layer = layers[k];
				// Index this layer gets in result, and the index a label layer inserted right
				// after it would get.
				int? layerIndex = result.Count;
				int? nextLayerIndex = result.Count + 1;
				result.Add(layer);
				ITypedAccessor edgeLabels = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
				bool split = !considerPorts;
				ChainLink cell = layer.FirstCell;
				// Scans nodes until one real node has a labelled out-edge whose chain avoids group
				// layers; labels come from the real edge when the target is a dummy. Every scanned
				// node gets layerIndex on the way.
				while (cell != null && !split)
				{
					Vertex node = (Vertex)cell.Info;
					layerIndexMap.SetObject(node, layerIndex);
					if (dummyEdgeMap.GetValue(node) == null)
					{
						for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
						{
							LabelCandidate2[] labels;
							if ((Edge)dummyEdgeMap.GetValue(edge.Target) == null)
							{
								labels = (LabelCandidate2[])edgeLabels.GetValue(edge);
							}
							else
							{
								Edge realEdge = (Edge)dummyEdgeMap.GetValue(edge.Target);
								labels = (LabelCandidate2[])edgeLabels.GetValue(realEdge);
							}
							if (labels != null && labels.Length > 0 && !TouchesGroupLayer(edge, types))
							{
								split = true;
								break;
							}
						}
					}
					cell = cell.GetPrevious();
				}
				// Gives the nodes left unscanned after an early split their layer index as well.
				while (cell != null)
				{
					layerIndexMap.SetObject(cell.Info, layerIndex);
					cell = cell.GetPrevious();
				}
				// The last layer never gets a label layer after it.
				if ((!considerPorts || split) && k < layers.Length - 1)
				{
					NodeList labelLayer = new NodeList();
					result.Add(labelLayer);
					types.Add(result.Count - 1, DummyNodeFactory.LabelLayer);
					for (INodeCursor layerNodes = layer.GetNodeCursor(); layerNodes.IsValid; layerNodes.Advance())
					{
						Vertex node = layerNodes.Node;
						// Fixed before the loop because each CreateEdge(node, dummy) below adds an
						// out-edge to node; the loop stays bounded by the original degree.
						int remaining = node.OutDegree;
						IEdgeCursor edges = node.EnumerateInEdgeList();
						while (remaining > 0)
						{
							Edge edge = edges.Edge;
							Vertex target = edge.Target;
							Vertex dummy = graph.CreateNode();
							leftPointSets.SetObject(dummy, DummyNodeFactory.LabelLayer);
							graph.SetSize(dummy, 1.0, 1.0);
							Edge upperEdge = graph.CreateEdge(node, dummy);
							Edge lowerEdge = graph.CreateEdge(dummy, target);
							// The two halves keep the original edge's port points: the source on
							// the upper half, the target on the lower.
							graph.GetEdgeLayout(upperEdge).SourcePoint = graph.GetEdgeLayout(edge).SourcePoint;
							graph.GetEdgeLayout(lowerEdge).TargetPoint = graph.GetEdgeLayout(edge).TargetPoint;
							// The dummy stands for the real edge: taken from node if node is
							// itself a dummy, else from target, else the edge being split is the
							// real one.
							object original = dummyEdgeMap.GetValue(node);
							if (original == null)
							{
								original = dummyEdgeMap.GetValue(target);
							}
							if (original == null)
							{
								original = edge;
							}
							dummyEdgeMap.SetObject(dummy, original);
							labelLayer.Add(dummy);
							layerIndexMap.SetObject(dummy, nextLayerIndex);
							graph.RemoveEdge(edge);
							edges.Advance();
							remaining--;
						}
					}
				}
			}
			// Reused buffer for one chain's label-capable dummies, sized by the number of layers
			// in result.
			Vertex[] chain = new Vertex[result.Count];
			labelMap = graph.CreateNodeMap();
			for (IEdgeCursor edgeCursor = graph.GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				Edge edge = edgeCursor.Edge;
				// Only the first segment of a dummy chain, with a real source and a dummy target,
				// starts a walk.
				if (dummyEdgeMap.GetValue(edge.Source) == null && dummyEdgeMap.GetValue(edge.Target) != null)
				{
					Edge realEdge = (Edge)dummyEdgeMap.GetValue(edge.Target);
					LabelCandidate2[] labels = GetEdgeLabels(realEdge);
					if (labels != null && labels.Length > 0)
					{
						int count = 0;
						Edge current = edge;
						// Follows FirstOutEdge through the chain, keeping only dummies in label or
						// group layers as label hosts.
						while (dummyEdgeMap.GetValue(current.Target) != null)
						{
							Vertex dummy = current.Target;
							object layerType = types.GetElementAt(layerIndexMap.GetIntValue(dummy));
							if (layerType == DummyNodeFactory.LabelLayer || layerType == DummyNodeFactory.TargetGroupLayer || layerType == DummyNodeFactory.SourceGroupLayer)
							{
								chain[count++] = dummy;
							}
							current = dummy.FirstOutEdge;
						}
						Vertex labelNode = null;
						for (int l = 0; l < labels.Length; l++)
						{
							// The low three bits of PreferredPlacement pick the chain position,
							// and reversal swaps the ends. With count = 3 on a non-reversed edge,
							// 1 gives chain[0], 2 gives chain[2], and 0 or 4 give chain[1];
							// reversed, 1 gives chain[2].
							switch ((sbyte)labels[l].PreferredPlacement & 7)
							{
							case 1:
								labelNode = chain[(!reversedEdges.GetBoolValue(realEdge)) ? 0 : (count - 1)];
								break;
							case 2:
								labelNode = chain[(!reversedEdges.GetBoolValue(realEdge)) ? (count - 1) : 0];
								break;
							case 0:
							case 4:
								labelNode = chain[count / 2];
								break;
							default:
								labelNode = chain[0];
								break;
							}
							AddLabel(labelNode, labels[l]);
						}
					}
				}
			}
			// Sizes every label-holding dummy and positions its labels relative to that node.
			ArrangeLabelNodes();
			return (NodeList[])result.CopyToTypedArray(new NodeList[result.Count]);
		}

		/// <summary>
		/// Appends label to node's list in labelMap, creating the list on first use.
		/// </summary>
		private void AddLabel(Vertex node, LabelCandidate2 label)
		{
			ObjectLinkedList nodeLabels = (ObjectLinkedList)labelMap.GetValue(node);
			if (nodeLabels == null)
			{
				nodeLabels = new ObjectLinkedList();
				labelMap.SetObject(node, nodeLabels);
			}
			nodeLabels.Add(label);
		}

		/// <summary>
		/// Largest Width among the labels, or 0.0 for an empty list.
		/// </summary>
		internal virtual double MaxLabelWidth(IObjectList labels)
		{
			double maxWidth = 0.0;
			for (int i = 0; i < labels.Count; i++)
			{
				maxWidth = Math.Max(((LabelCandidate2)labels.GetElementAt(i)).Width, maxWidth);
			}
			return maxWidth;
		}

		/// <summary>
		/// For each dummy in labelMap, stacks its labels top to bottom in node-relative coordinates
		/// around a vertical axis at x = leftWidth, sets the node size to fit, and moves the edge's
		/// target and source points onto that axis at the top and bottom borders.
		/// </summary>
		private void ArrangeLabelNodes()
		{
			IObjectList rightLabels = new ObjectList(5);
			IObjectList leftLabels = new ObjectList(5);
			IObjectList centerLabels = new ObjectList(5);
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				ObjectLinkedList nodeLabels = (ObjectLinkedList)labelMap.GetValue(node);
				if (nodeLabels != null)
				{
					LabelCandidate2[] labels = (LabelCandidate2[])nodeLabels.CopyToTypedArray(new LabelCandidate2[nodeLabels.Count]);
					Edge realEdge = (Edge)dummyEdgeMap.GetValue(node);
					if (realEdge == null)
					{
						// Nodes in labelMap come from dummy chains, which only contain nodes with
						// a dummyEdgeMap entry.
						throw new InvalidOperationException("realEdge == null: Can't be!!!");
					}
					double rightWidth = 0.0;
					double leftWidth = 0.0;
					double centerWidth = 0.0;
					for (int i = 0; i < labels.Length; i++)
					{
						LabelCandidate2 label = labels[i];
						// Bits 0x38 of PreferredPlacement give the side: 16 is right of the axis,
						// 32 is left, anything else is centred.
						int side = (sbyte)label.PreferredPlacement & 0x38;
						if (side == 16)
						{
							rightWidth = Math.Max(rightWidth, label.Width);
						}
						else if (side == 32)
						{
							leftWidth = Math.Max(leftWidth, label.Width);
						}
						else
						{
							centerWidth = Math.Max(centerWidth, label.Width);
						}
					}
					// A centred label straddles the axis, so each side must be at least half its
					// width. For example centre 40, right 10 and left 0 give right = left = 20 and
					// a node 40 wide.
					if (centerWidth > rightWidth * 2.0)
					{
						rightWidth = centerWidth / 2.0;
					}
					if (centerWidth > leftWidth * 2.0)
					{
						leftWidth = centerWidth / 2.0;
					}
					// Groups by the low placement bits are stacked in this order from the top;
					// labels with any other low value are not positioned here.
					sbyte[] placementOrder = new sbyte[]
					{
						1,
						4,
						0,
						2
					};
					double height = 0.0;
					for (int j = 0; j < placementOrder.Length; j++)
					{
						rightLabels.Clear();
						leftLabels.Clear();
						centerLabels.Clear();
						for (int k = 0; k < labels.Length; k++)
						{
							LabelCandidate2 label = labels[k];
							int placement = (sbyte)label.PreferredPlacement & 7;
							if (placement == (int)placementOrder[j])
							{
								int side = (sbyte)label.PreferredPlacement & 0x38;
								switch (side)
								{
								case 16:
									rightLabels.Add(label);
									break;
								case 32:
									leftLabels.Add(label);
									break;
								default:
									centerLabels.Add(label);
									break;
								}
							}
						}
						// Within one group, right and left labels stack side by side from the same
						// height; centred labels start below the taller of the two stacks.
						double rightHeight = height;
						double leftHeight = height;
						for (int l = 0; l < rightLabels.Count; l++)
						{
							LabelCandidate2 label = (LabelCandidate2)rightLabels.GetElementAt(l);
							// Right labels start at the axis and left labels end at it.
							label.SetPosition(leftWidth, rightHeight);
							rightHeight += label.Height;
						}
						for (int m = 0; m < leftLabels.Count; m++)
						{
							LabelCandidate2 label = (LabelCandidate2)leftLabels.GetElementAt(m);
							label.SetPosition(leftWidth - label.Width, leftHeight);
							leftHeight += label.Height;
						}
						height = Math.Max(rightHeight, leftHeight);
						for (int n = 0; n < centerLabels.Count; n++)
						{
							LabelCandidate2 label = (LabelCandidate2)centerLabels.GetElementAt(n);
							label.SetPosition(leftWidth - label.Width / 2.0, height);
							height += label.Height;
						}
					}
					graph.SetSize(node, rightWidth + leftWidth, height);
					// Offsets are from the node centre. The axis lies leftWidth from the left
					// border, so x = leftWidth - width / 2; left 0 and right 30 give x = -15. The
					// target point sits on the top border and the source point on the bottom.
					Point2 targetOffset = new Point2(-(rightWidth + leftWidth) / 2.0 + leftWidth, -height / 2.0);
					graph.SetTargetPointRel(node.FirstInEdge, targetOffset);
					Point2 sourceOffset = new Point2(-(rightWidth + leftWidth) / 2.0 + leftWidth, height / 2.0);
					graph.SetSourcePointRel(node.FirstOutEdge, sourceOffset);
					// Mirrors the stack for a reversed edge: y becomes height - Height - y, so
					// labels stacked first end at the bottom.
					if (reversedEdges.GetBoolValue(realEdge))
					{
						for (int i = 0; i < labels.Length; i++)
						{
							LabelCandidate2 label = labels[i];
							label.SetPosition(label.X, height - label.Height - label.Y);
						}
					}
				}
				nodes.Advance();
			}
		}

		/// <summary>
		/// Labels from the graph's edge-label provider, or null when no provider is registered.
		/// </summary>
		public virtual LabelCandidate2[] GetEdgeLabels(Edge edge)
		{
			ITypedAccessor edgeLabels = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
			if (edgeLabels == null)
			{
				return null;
			}
			return (LabelCandidate2[])edgeLabels.GetValue(edge);
		}

		/// <summary>
		/// Copy of node's label list from labelMap as an array, or null when it has none.
		/// </summary>
		private LabelCandidate2[] GetNodeLabels(Vertex node)
		{
			ObjectLinkedList nodeLabels = (ObjectLinkedList)labelMap.GetValue(node);
			if (nodeLabels != null)
			{
				LabelCandidate2[] labels = (LabelCandidate2[])nodeLabels.CopyToTypedArray(new LabelCandidate2[nodeLabels.Count]);
				return labels;
			}
			return null;
		}

		private bool IsActive()
		{
			if (!GetEnabled())
			{
				return false;
			}
			if (graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey) == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Runs once node coordinates exist. It translates each dummy's labels from node-relative
		/// to absolute positions by the node layout's X and Y, places labels of edges in edgeList
		/// and of self-loops on their paths, and then registers labelMap with the graph.
		/// </summary>
		public virtual void ApplyOffsets(EdgeList2 edgeList)
		{
			if (!IsActive())
			{
				return;
			}
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				LabelCandidate2[] labels = GetNodeLabels(node);
				if (labels != null)
				{
					Edge realEdge = (Edge)dummyEdgeMap.GetValue(node);
					if (realEdge == null)
					{
						throw new InvalidOperationException("realEdge == null: Can't be!!!");
					}
					IRectangle layout = graph.GetNodeLayout(node);
					double offsetX = layout.X;
					double offsetY = layout.Y;
					for (int i = 0; i < labels.Length; i++)
					{
						double x = labels[i].X;
						double y = labels[i].Y;
						labels[i].SetPosition(x + offsetX, y + offsetY);
					}
				}
				nodes.Advance();
			}
			ProcessEdgeLabels(edgeList);
			ProcessSelfLoops();
			graph.RegisterNodeMap(labelMap);
		}

		/// <summary>
		/// Same placement as ProcessEdgeLabels, applied to every self-loop in the graph.
		/// </summary>
		public virtual void ProcessSelfLoops()
		{
			for (IEdgeCursor edges = graph.GetEdgeCursor(); edges.IsValid; edges.Advance())
			{
				if (edges.Edge.SelfLoop)
				{
					Edge edge = edges.Edge;
					LabelCandidate2[] labels = GetEdgeLabels(edge);
					if (labels != null)
					{
						ArraySorter.Sort(labels, forwardComparer);
						ObjectLinkedList path = graph.GetPathList(edge);
						Point2[] points = (Point2[])path.CopyToTypedArray(new Point2[path.Count]);
						Point2 previous = points[0];
						for (int i = 1; i < points.Length; i++)
						{
							Point2 point = points[i];
							if (previous.Y != point.Y)
							{
								previous = point;
								continue;
							}
							PlaceLabelsAlongEdge(previous, point, labels, true);
							break;
						}
						previous = points[points.Length - 1];
						for (int j = points.Length - 2; j >= 0; j--)
						{
							Point2 point = points[j];
							if (previous.Y != point.Y)
							{
								previous = point;
								continue;
							}
							PlaceLabelsAlongEdge(previous, point, labels, false);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// For each listed edge with labels, sorts them with forwardComparer. A leading run goes
		/// along the first horizontal segment from the path's start, and a trailing run along the
		/// first horizontal segment found from its end. A path with no two consecutive points at
		/// equal Y leaves its labels where they were.
		/// </summary>
		public virtual void ProcessEdgeLabels(EdgeList2 edgeList)
		{
			for (IEdgeCursor edges = edgeList.GetCursor2(); edges.IsValid; edges.Advance())
			{
				Edge edge = edges.Edge;
				LabelCandidate2[] labels = GetEdgeLabels(edge);
				if (labels != null)
				{
					ArraySorter.Sort(labels, forwardComparer);
					ObjectLinkedList path = graph.GetPathList(edge);
					Point2[] points = (Point2[])path.CopyToTypedArray(new Point2[path.Count]);
					Point2 previous = points[0];
					for (int i = 1; i < points.Length; i++)
					{
						Point2 point = points[i];
						if (previous.Y != point.Y)
						{
							previous = point;
							continue;
						}
						PlaceLabelsAlongEdge(previous, point, labels, true);
						break;
					}
					// The backward pass passes the end-side point as start, so these labels run
					// inward from the edge's last point.
					previous = points[points.Length - 1];
					for (int j = points.Length - 2; j >= 0; j--)
					{
						Point2 point = points[j];
						if (previous.Y != point.Y)
						{
							previous = point;
							continue;
						}
						PlaceLabelsAlongEdge(previous, point, labels, false);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Lays labels in a row centred on start.Y, beginning 10 from start.X and leaving 10
		/// between labels, heading toward end. The forward pass takes labels from the front until
		/// the first AtTarget one; the backward pass takes them from the back while they are
		/// AtTarget. For example start.X = 100 with widths 30 then 20 gives x = 110 and 150 heading
		/// right, or 60 and 30 heading left.
		/// </summary>
		internal virtual void PlaceLabelsAlongEdge(Point2 start, Point2 end, LabelCandidate2[] labels, bool fromStart)
		{
			bool ascending = start.X < end.X;
			if (ascending)
			{
				if (fromStart)
				{
					double x = start.X + 10.0;
					double y = start.Y;
					for (int i = 0; i < labels.Length; i++)
					{
						LabelCandidate2 label = labels[i];
						if (label.PreferredPlacement == LabelPlacement2.AtTarget)
						{
							break;
						}
						else
						{
							label.SetPosition(x, y - label.Height / 2.0);
							x += label.Width + 10.0;
						}
					}
				}
				else
				{
					double x = start.X + 10.0;
					double y = start.Y;
					for (int i = labels.Length - 1; i >= 0; i--)
					{
						LabelCandidate2 label = labels[i];
						if (label.PreferredPlacement != LabelPlacement2.AtTarget)
						{
							break;
						}
						else
						{
							label.SetPosition(x, y - label.Height / 2.0);
							x += label.Width + 10.0;
						}
					}
				}
				return;
			}
			if (fromStart)
			{
				double x = start.X - 10.0;
				double y = start.Y;
				for (int i = 0; i < labels.Length; i++)
				{
					LabelCandidate2 label = labels[i];
					if (label.PreferredPlacement == LabelPlacement2.AtTarget)
					{
						break;
					}
					else
					{
						label.SetPosition(x - label.Width, y - label.Height / 2.0);
						x -= label.Width + 10.0;
					}
				}
			}
			else
			{
				double x = start.X - 10.0;
				double y = start.Y;
				for (int i = labels.Length - 1; i >= 0; i--)
				{
					LabelCandidate2 label = labels[i];
					if (label.PreferredPlacement != LabelPlacement2.AtTarget)
					{
						break;
					}
					else
					{
						label.SetPosition(x - label.Width, y - label.Height / 2.0);
						x -= label.Width + 10.0;
					}
				}
			}
		}

		/// <summary>
		/// True when any layer on the edge's dummy chain is a source or target group layer. It
		/// walks back through dummy sources, counting down from the source's layer, then forward
		/// through dummy targets, counting up from the layer after it. The index moves by one per
		/// step, so chain nodes are taken to lie in adjacent layers.
		/// </summary>
		private bool TouchesGroupLayer(Edge edge, IObjectList types)
		{
			Edge current = edge;
			int layer = layerIndexMap.GetIntValue(current.Source);
			while (dummyEdgeMap.GetValue(current.Source) != null)
			{
				if (types.GetElementAt(layer) == DummyNodeFactory.SourceGroupLayer || types.GetElementAt(layer) == DummyNodeFactory.TargetGroupLayer)
				{
					return true;
				}
				current = current.Source.FirstInEdge;
				layer--;
			}
			current = edge;
			layer = layerIndexMap.GetIntValue(current.Source) + 1;
			while (dummyEdgeMap.GetValue(current.Target) != null)
			{
				current = current.Target.FirstOutEdge;
				if (types.GetElementAt(layer) == DummyNodeFactory.SourceGroupLayer || types.GetElementAt(layer) == DummyNodeFactory.TargetGroupLayer)
				{
					return true;
				}
				layer++;
			}
			return false;
		}

		/// <summary>
		/// Drops the references to the graph and maps held since construction.
		/// </summary>
		public virtual void Release()
		{
			reversedEdges = null;
			dummyEdgeMap = null;
			labelMap = null;
			layerIndexMap = null;
			graph = null;
		}

		[SpecialName]
		public virtual bool GetConsiderPorts()
		{
			return considerPorts;
		}

		[SpecialName]
		public virtual void SetConsiderPorts(bool value)
		{
			considerPorts = value;
		}

		static PortPlacementRouter()
		{
			forwardComparer = new PortOrderComparer(false);
			reverseComparer = new PortOrderComparer(true);
		}

		/// <summary>
		/// Orders labels by the low three placement bits: 1 first, 2 last, and all other values
		/// equal. Ties are broken by the side bits, 16 before 32 before the rest. Setting reverse
		/// swaps the operands, which inverts the order.
		/// </summary>
		private class PortOrderComparer : IComparer
		{
			internal bool reverse;

			internal PortOrderComparer(bool reverse)
			{
				this.reverse = reverse;
			}

			int IComparer.Compare(object x, object y)
			{
				int first;
				int second;
				if (reverse)
				{
					second = (sbyte)((LabelCandidate2)x).PreferredPlacement;
					first = (sbyte)((LabelCandidate2)y).PreferredPlacement;
				}
				else
				{
					first = (sbyte)((LabelCandidate2)x).PreferredPlacement;
					second = (sbyte)((LabelCandidate2)y).PreferredPlacement;
				}
				int firstSide = first & 0x38;
				int secondSide = second & 0x38;
				first &= 7;
				second &= 7;
				if (first == second)
				{
					if (firstSide == secondSide)
					{
						return 0;
					}
					if (firstSide == 16)
					{
						return -1;
					}
					if (secondSide == 16)
					{
						return 1;
					}
					if (firstSide == 32)
					{
						return -1;
					}
					if (secondSide == 32)
					{
						return 1;
					}
					return 0;
				}
				if (first == 1)
				{
					return -1;
				}
				if (first == 2)
				{
					return 1;
				}
				if (second == 1)
				{
					return 1;
				}
				if (second == 2)
				{
					return -1;
				}
				return 0;
			}
		}
	}
}
