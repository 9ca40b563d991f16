using System;
using System.Collections;
using App.Grid.Layout;
using App.Maps;
using Geometry;
using GraphAlgorithms;

namespace GraphLayout
{
	/// <summary>
	/// One group of the swim-lane hierarchy: its group node, the items it holds (nodes and
	/// nested groups), the layers it spans and, once the layout has placed its members, its box
	/// and its top and bottom insets. HierarchyLayout is the outermost group (no node).
	/// </summary>
	internal class GroupBounds
	{
		internal readonly SwimLaneLayouter LaneLayouter;

		internal readonly Vertex Node;

		internal GroupBounds Parent;

		/// <summary>
		/// The first and last layer holding a member, and the same without the group's own
		/// source and target group-node layers.
		/// </summary>
		internal ILayerList FirstLayer;

		internal ILayerList LastLayer;

		internal ILayerList FirstRegularLayer;

		internal ILayerList LastRegularLayer;

		/// <summary>
		/// The members' box, grown by ApplyGroupBounds; null until a member is placed.
		/// </summary>
		internal RectangleBase.FrameRectangle Box;

		/// <summary>
		/// Distance from the first layer's border node up to the group's top, and from the last
		/// layer's border node down to its bottom.
		/// </summary>
		internal double TopInset;

		internal double BottomInset;

		/// <summary>
		/// The outer top and bottom positions the compactor gave the group (bottom with spacing).
		/// </summary>
		internal double Top;

		internal double Bottom;

		/// <summary>
		/// Set to -1 when the group's layers are to be ordered again.
		/// </summary>
		internal int LayerMark;

		/// <summary>
		/// The group's index into the per-group position arrays of the edge ordering.
		/// </summary>
		internal int Index;

		private readonly ObjectList children = new ObjectList();

		private ObjectList layerContents = new ObjectList();

		/// <summary>
		/// The node weights of the layer being ordered (indexed by node index), from
		/// AssignLayerWeights to SortLayerContent; null between orderings.
		/// </summary>
		private float[] nodeWeights;

		internal GroupBounds(SwimLaneLayouter laneLayouter, Vertex node)
		{
			this.LaneLayouter = laneLayouter;
			this.Node = node;
		}

		/// <summary>
		/// The nodes and nested groups directly in this group.
		/// </summary>
		internal virtual ObjectList Children
		{
			get
			{
				return this.children;
			}
		}

		internal virtual void AddChild(object item)
		{
			this.children.Add(item);
			GroupBounds group = item as GroupBounds;
			if (group != null)
			{
				group.Parent = this;
			}
		}

		/// <summary>
		/// The group's items in one layer, in layer order (nodes, and a nested group once per
		/// layer it spans); made empty on first use.
		/// </summary>
		internal virtual WeightedList GetLayerContent(int layerIndex)
		{
			while (this.layerContents.Count <= layerIndex)
			{
				this.layerContents.Add(new WeightedList());
			}
			return (WeightedList)this.layerContents.GetElementAt(layerIndex);
		}

		internal virtual void ClearLayerLists()
		{
			this.layerContents = new ObjectList();
		}

		/// <summary>
		/// A group spans at least the layers of the groups nested in it, so the spans are widened
		/// from the innermost groups outwards.
		/// </summary>
		internal virtual void FinishLayerAssignment()
		{
			for (int i = 0; i < this.children.Count; i++)
			{
				GroupBounds child = this.children.GetElementAt(i) as GroupBounds;
				if (child == null)
				{
					continue;
				}
				child.FinishLayerAssignment();
				this.FirstLayer = Lower(this.FirstLayer, child.FirstLayer);
				this.LastLayer = Upper(this.LastLayer, child.LastLayer);
				this.FirstRegularLayer = Lower(this.FirstRegularLayer, child.FirstLayer);
				this.LastRegularLayer = Upper(this.LastRegularLayer, child.LastLayer);
			}
		}

		/// <summary>
		/// Weighs the group's items in one layer for its ordering: a node by its weight (the
		/// value the sequencer gave it, by node index), a nested group by the mean of its own
		/// items, which becomes its layer list's Weight; border nodes are not weighed (they keep
		/// the ends). The layer map is not read (SetLayerMap has no caller). Returns the weight.
		/// </summary>
		internal virtual double AssignLayerWeights(int layerIndex, float[] weights, ITypedAccessor layerMap, App.Grid.Layout.INodeLookup lookup)
		{
			this.nodeWeights = weights;
			WeightedList content = this.GetLayerContent(layerIndex);
			double sum = 0.0;
			int count = 0;
			for (ChainLink cell = content.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				GroupBounds child = cell.Info as GroupBounds;
				if (child != null)
				{
					sum += child.AssignLayerWeights(layerIndex, weights, layerMap, lookup);
					count++;
				}
				else
				{
					Vertex node = (Vertex)cell.Info;
					NodeKind kind = lookup.GetNodeInfo(node).Type;
					if (kind != NodeKind.GroupBegin && kind != NodeKind.GroupEnd)
					{
						sum += weights[node.Index];
						count++;
					}
				}
			}
			content.Weight = ((count > 0) ? (sum / (double)count) : 0.0);
			return content.Weight;
		}

		/// <summary>
		/// Sorts the group's items in one layer by the weights AssignLayerWeights gave them, and
		/// the nested groups' items in turn; the begin border node stays first and the end border
		/// node last. The layer map is not read.
		/// </summary>
		internal virtual void SortLayerContent(int layerIndex, ITypedAccessor layerMap)
		{
			WeightedList content = this.GetLayerContent(layerIndex);
			float[] weights = this.nodeWeights;
			App.Grid.Layout.INodeLookup lookup = this.LaneLayouter.nodeLookup;
			content.SortWith(new LayerItemComparer(layerIndex, lookup, delegate(Vertex node)
			{
				return (weights != null) ? (double)weights[node.Index] : 0.0;
			}));
			for (ChainLink cell = content.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				GroupBounds child = cell.Info as GroupBounds;
				if (child != null)
				{
					child.SortLayerContent(layerIndex, layerMap);
				}
			}
		}

		/// <summary>
		/// Writes the group's items in one layer, nested groups' items in place of the group,
		/// into the layer's cells from the given cell on, so each group's members stand together
		/// in the layer; returns the cell after the last one written.
		/// </summary>
		internal virtual ChainLink WriteLayerOrder(int layerIndex, ChainLink cell)
		{
			WeightedList content = this.GetLayerContent(layerIndex);
			for (ChainLink item = content.FirstCell; item != null && cell != null; item = item.GetPrevious())
			{
				GroupBounds child = item.Info as GroupBounds;
				if (child != null)
				{
					cell = child.WriteLayerOrder(layerIndex, cell);
				}
				else
				{
					cell.Info = item.Info;
					cell = cell.GetPrevious();
				}
			}
			return cell;
		}

		/// <summary>
		/// Orders the group's items in one layer by the places the nodes have in it (their
		/// descriptors' Position; a nested group by its first member's), border nodes at the
		/// ends, and the nested groups' items in turn.
		/// </summary>
		internal virtual void ApplyLayer(ILayerCollection layers, int layerIndex, App.Grid.Layout.INodeLookup lookup)
		{
			WeightedList content = this.GetLayerContent(layerIndex);
			double first = double.MaxValue;
			for (ChainLink cell = content.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				GroupBounds child = cell.Info as GroupBounds;
				if (child != null)
				{
					child.ApplyLayer(layers, layerIndex, lookup);
					first = Math.Min(first, child.GetLayerContent(layerIndex).Weight);
				}
				else
				{
					first = Math.Min(first, (double)lookup.GetNodeInfo((Vertex)cell.Info).Position);
				}
			}
			content.Weight = first;
			content.SortWith(new LayerItemComparer(layerIndex, lookup, delegate(Vertex node)
			{
				return (double)lookup.GetNodeInfo(node).Position;
			}));
		}

		/// <summary>
		/// Records the layer a sweep starts from (the layer whose order stands) in LayerMark of
		/// the group and of its nested groups that span it; ResetLayerFlags sets -1 before a run.
		/// </summary>
		internal virtual void MarkStartLayer(int layerIndex)
		{
			if (this.FirstLayer != null && this.LastLayer != null && this.FirstLayer.Index <= layerIndex && this.LastLayer.Index >= layerIndex)
			{
				this.LayerMark = layerIndex;
			}
			for (int i = 0; i < this.children.Count; i++)
			{
				GroupBounds child = this.children.GetElementAt(i) as GroupBounds;
				if (child != null)
				{
					child.MarkStartLayer(layerIndex);
				}
			}
		}

		/// <summary>
		/// Drops what the last ordering left: the node weights and the layer lists' weights.
		/// </summary>
		internal virtual void ClearLayerWeights()
		{
			this.nodeWeights = null;
			for (int i = 0; i < this.layerContents.Count; i++)
			{
				((WeightedList)this.layerContents.GetElementAt(i)).Weight = 0.0;
			}
		}

		/// <summary>
		/// Takes the border nodes (GroupBegin, GroupEnd) out of the group's items and layer lists
		/// and out of its nested groups'; they must still be in the graph for their descriptors.
		/// </summary>
		internal virtual void RemoveBorderNodes(App.Grid.Layout.INodeLookup lookup)
		{
			for (int i = this.children.Count - 1; i >= 0; i--)
			{
				object item = this.children.GetElementAt(i);
				if (item is GroupBounds)
				{
					((GroupBounds)item).RemoveBorderNodes(lookup);
				}
				else if (IsBorderNode((Vertex)item, lookup))
				{
					this.children.Remove(i);
				}
			}
			for (int j = 0; j < this.layerContents.Count; j++)
			{
				WeightedList content = (WeightedList)this.layerContents.GetElementAt(j);
				ChainLink cell = content.FirstCell;
				while (cell != null)
				{
					ChainLink next = cell.GetPrevious();
					if (cell.Info is Vertex && IsBorderNode((Vertex)cell.Info, lookup))
					{
						content.RemoveCell(cell);
					}
					cell = next;
				}
			}
		}

		/// <summary>
		/// Adds to the compactor an interval for the group, and for each nested group, whose
		/// first regular layer (upper) or last regular layer (lower) is this layer: keyed by the
		/// group, it spans the group's border nodes in the layer and keeps the group's outer line
		/// beyond its begin node by the group's inset on that side. SetPositionsOnGroup reads
		/// the positions back.
		/// </summary>
		internal virtual void AddGroupIntervals(IntervalCompactor compactor, ILayerList layer, bool upper, double offset)
		{
			for (int i = 0; i < this.children.Count; i++)
			{
				GroupBounds child = this.children.GetElementAt(i) as GroupBounds;
				if (child != null)
				{
					child.AddGroupIntervals(compactor, layer, upper, offset);
				}
			}
			if (this.Node == null || !object.ReferenceEquals(upper ? this.FirstRegularLayer : this.LastRegularLayer, layer))
			{
				return;
			}
			LayoutGraph graph = this.LaneLayouter.LayoutGraph;
			App.Grid.Layout.INodeLookup lookup = this.LaneLayouter.nodeLookup;
			Vertex begin = null;
			double start = double.MaxValue;
			double end = double.MinValue;
			for (ChainLink cell = layer.List.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Vertex node = (Vertex)cell.Info;
				INodeDescriptor info = lookup.GetNodeInfo(node);
				if (IsBorderNode(node, lookup) && object.ReferenceEquals(info.GroupNode, this.Node))
				{
					if (info.Type == NodeKind.GroupBegin)
					{
						begin = node;
					}
					start = Math.Min(start, graph.GetX(node));
					end = Math.Max(end, graph.GetX(node) + graph.GetWidth(node));
				}
			}
			if (begin == null)
			{
				return;
			}
			Insets insets = this.LaneLayouter.GetNodeBounds(this.Node);
			IntervalCompactor.Interval interval = compactor.AddInterval(this, 0.0, this.LaneLayouter.MinimumGroupDistance, start, false, end, false);
			if (upper)
			{
				interval.MaxPosition = graph.GetY(begin) + offset - insets.top;
			}
			else
			{
				interval.MinPosition = graph.GetY(begin) + offset + graph.GetHeight(begin) + insets.bottom;
			}
		}

		/// <summary>
		/// Takes out of the graph the edges at the layer's border nodes (the chains
		/// LinkGroupEdges draws between a group's border nodes from layer to layer).
		/// </summary>
		internal virtual void ClearBorderEdges(ILayerList layer, LayoutGraph graph)
		{
			App.Grid.Layout.INodeLookup lookup = this.LaneLayouter.nodeLookup;
			for (ChainLink cell = layer.List.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Vertex node = (Vertex)cell.Info;
				if (IsBorderNode(node, lookup))
				{
					while (node.FirstInEdge != null)
					{
						graph.RemoveEdge(node.FirstInEdge);
					}
					while (node.FirstOutEdge != null)
					{
						graph.RemoveEdge(node.FirstOutEdge);
					}
				}
			}
		}

		/// <summary>
		/// Gives each border node in the layers to the group it borders (its AssociatedNode's
		/// wrapper), as a member of it, once the spans are assigned again.
		/// </summary>
		internal virtual void AssignBorderNodes(ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, HierarchyLayout root)
		{
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				for (ChainLink cell = layers.GetLayer(i).List.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex)cell.Info;
					if (IsBorderNode(node, lookup))
					{
						FeedbackEdgeReverser.IMutableNodeInfo info = (FeedbackEdgeReverser.IMutableNodeInfo)lookup.GetNodeInfo(node);
						GroupBounds group = (GroupBounds)root.groupMap.GetValue(info.AssociatedNode);
						if (group != null && !group.children.Contains(node))
						{
							info.SetGroupNode(group.Node);
							group.AddChild(node);
						}
					}
				}
			}
		}

		/// <summary>
		/// Puts the group's border nodes round the run of its members in the layer that starts at
		/// the given cell (a begin node before the first, an end node after the last, both made by
		/// the editor in the layer), nested groups' runs first; the outermost group has none.
		/// Returns the cell after the run.
		/// </summary>
		internal virtual ChainLink RouteLayer(ILayerList layer, ChainLink cell, App.Grid.Layout.IGraphEditor editor, HierarchyLayout root)
		{
			NodeList list = layer.List;
			// The begin node goes before the cell that follows the run, so it stays outside the
			// begin nodes of nested groups whose runs start at the same cell.
			ChainLink before = cell.GetNext();
			ChainLink last = null;
			while (cell != null)
			{
				GroupBounds owner = root.GetParentWrapper(cell.Info) ?? root;
				GroupBounds child = owner;
				while (child != null && child != this && child.Parent != this)
				{
					child = child.Parent;
				}
				if (child == this)
				{
					last = cell;
					cell = cell.GetPrevious();
				}
				else if (child != null)
				{
					ChainLink next = child.RouteLayer(layer, cell, editor, root);
					last = ((next != null) ? next.GetNext() : list.LastCell);
					cell = next;
				}
				else
				{
					break;
				}
			}
			if (this.Node != null && last != null)
			{
				Vertex begin = editor.CreateGroupBorderNode(this.Node, layer, (sbyte)NodeKind.GroupBegin);
				Vertex end = editor.CreateGroupBorderNode(this.Node, layer, (sbyte)NodeKind.GroupEnd);
				list.Remove(begin);
				list.Remove(end);
				if (before != null)
				{
					list.InsertBefore(begin, before);
				}
				else
				{
					list.InsertAfter(begin, list.LastCell);
				}
				list.InsertBefore(end, last);
			}
			return cell;
		}

		private static bool IsBorderNode(Vertex node, App.Grid.Layout.INodeLookup lookup)
		{
			NodeKind kind = lookup.GetNodeInfo(node).Type;
			return kind == NodeKind.GroupBegin || kind == NodeKind.GroupEnd;
		}

		/// <summary>
		/// Orders a group's items in a layer: the begin border node first, the end one last,
		/// nodes by their weight and nested groups by their layer list's Weight.
		/// </summary>
		private sealed class LayerItemComparer : IComparer
		{
			private readonly int layerIndex;

			private readonly App.Grid.Layout.INodeLookup lookup;

			private readonly Func<Vertex, double> nodeWeight;

			internal LayerItemComparer(int layerIndex, App.Grid.Layout.INodeLookup lookup, Func<Vertex, double> nodeWeight)
			{
				this.layerIndex = layerIndex;
				this.lookup = lookup;
				this.nodeWeight = nodeWeight;
			}

			public int Compare(object x, object y)
			{
				return this.KeyOf(x).CompareTo(this.KeyOf(y));
			}

			private double KeyOf(object item)
			{
				GroupBounds group = item as GroupBounds;
				if (group != null)
				{
					return group.GetLayerContent(this.layerIndex).Weight;
				}
				Vertex node = (Vertex)item;
				NodeKind kind = this.lookup.GetNodeInfo(node).Type;
				if (kind == NodeKind.GroupBegin)
				{
					return double.NegativeInfinity;
				}
				if (kind == NodeKind.GroupEnd)
				{
					return double.PositiveInfinity;
				}
				return this.nodeWeight(node);
			}
		}

		private static ILayerList Lower(ILayerList a, ILayerList b)
		{
			return a == null || (b != null && b.Index < a.Index) ? b : a;
		}

		private static ILayerList Upper(ILayerList a, ILayerList b)
		{
			return a == null || (b != null && b.Index > a.Index) ? b : a;
		}
	}
}
