using App.Grid.Layout;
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
