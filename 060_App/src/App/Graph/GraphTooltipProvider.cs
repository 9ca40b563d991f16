/*
 * Supplies hover tooltip text for a graph panel: one fixed resource string for nodes, none for
 * edges, and for empty space a string chosen by the owner panel's default drag behaviour. The
 * strings come from a ResourceManager bound to this type's resources, so the text follows the
 * embedded resources and the current UI culture.
 */
using System.Resources;
using ZalriLio.DependencyViewer.Graph;
using System.Drawing;

namespace App.Graph
{
	public class GraphTooltipProvider : ILabelFormatter
	{
		/// <summary>
		/// Shared by all instances and looked up under this type's full name in its assembly.
		/// </summary>
		private static readonly ResourceManager resources = new ResourceManager(typeof(GraphTooltipProvider));

		/// <summary>
		/// May be null; GetEmptySpaceTooltip then falls back to the scroll text.
		/// </summary>
		private ZalriLio.DependencyViewer.Graph.GraphPanel ownerPanel;

		private const string NodeHoverKey = "TOOLTIP_NODEHOVER";

		private const string EmptyHoverScrollKey = "TOOLTIP_EMPTYHOVERSCROLL";

		private const string EmptyHoverSelectKey = "TOOLTIP_EMPTYHOVERSELECT";

		private const string EmptyHoverZoomKey = "TOOLTIP_EMPTYHOVERZOOM";

		public ZalriLio.DependencyViewer.Graph.GraphPanel Owner
		{
			get
			{
				return this.ownerPanel;
			}
			set
			{
				this.ownerPanel = value;
			}
		}

		public GraphTooltipProvider()
		{
		}

		public GraphTooltipProvider(ZalriLio.DependencyViewer.Graph.GraphPanel owner)
		{
			this.Owner = owner;
		}

		/// <summary>
		/// The same text is returned for every node, whatever the node or position.
		/// </summary>
		public virtual string GetNodeTooltip(INode node, Point position, Point screenPosition)
		{
			return GraphTooltipProvider.resources.GetString("TOOLTIP_NODEHOVER");
		}

		/// <summary>
		/// Returns null for every edge and segment; subclasses can override this.
		/// </summary>
		public virtual string GetEdgeTooltip(IEdge path, int segmentIndex)
		{
			return null;
		}

		public virtual string GetEmptySpaceTooltip(Point position)
		{
			// A missing owner is treated as Scroll.
			ZalriLio.DependencyViewer.Graph.DragBehaviour dragBehaviour = (this.Owner == null ? ZalriLio.DependencyViewer.Graph.DragBehaviour.Scroll : this.Owner.DefaultDragBehaviour);
			ZalriLio.DependencyViewer.Graph.DragBehaviour dragBehaviour1 = dragBehaviour;
			switch (dragBehaviour1)
			{
				case ZalriLio.DependencyViewer.Graph.DragBehaviour.Scroll:
				{
					return GraphTooltipProvider.resources.GetString("TOOLTIP_EMPTYHOVERSCROLL");
				}
				case ZalriLio.DependencyViewer.Graph.DragBehaviour.Select:
				{
					return GraphTooltipProvider.resources.GetString("TOOLTIP_EMPTYHOVERSELECT");
				}
				case ZalriLio.DependencyViewer.Graph.DragBehaviour.Zoom:
				{
					return GraphTooltipProvider.resources.GetString("TOOLTIP_EMPTYHOVERZOOM");
				}
			}
			// Any drag behaviour not listed above also gets the scroll text.
			return GraphTooltipProvider.resources.GetString("TOOLTIP_EMPTYHOVERSCROLL");
		}
	}
}
