/*
 * Finds the grid node under the center of a rectangle and hands it a vertex. RenderCentered goes
 * through PaintAt and GetNodeAt, while ProcessCentered passes the vertex to the item from the base
 * lookup; both use the same center arithmetic.
 */
using GraphAlgorithms;
using App.Maps;

namespace GraphLayout
{
	internal class CenteredGridShape : GridLayer
	{
		public CenteredGridShape(double cellWidth, double cellHeight) : base(cellWidth, cellHeight)
		{
		}

		public override void RenderCentered(Vertex vertex, IRectangle rect)
		{
			double x = rect.X;
			double y = rect.Y;
			double width = rect.Width;
			double height = rect.Height;
			// The center is the midpoint of each side. For example, X 10 with Width 30 gives 25,
			// and Y 20 with Height 40 gives 40.
			double centerX = x + width / 2.0;
			double centerY = y + height / 2.0;
			PaintAt(vertex, centerX, centerY);
		}

		public override void ProcessCentered(Vertex vertex, IRectangle rect)
		{
			double x = rect.X;
			double y = rect.Y;
			double width = rect.Width;
			double height = rect.Height;
			double centerX = x + width / 2.0;
			double centerY = y + height / 2.0;
			GridItem item = vmethod_1(centerX, centerY);
			item.vmethod_1(vertex);
		}

		public virtual void DrawAt(Vertex vertex, double x, double y)
		{
			GridNode node = GetNodeAt(x, y);
			node.vmethod_13(vertex, x, y);
		}

		public virtual void PaintAt(Vertex vertex, double x, double y)
		{
			GridNode node = GetNodeAt(x, y);
			node.vmethod_12(vertex, x, y);
		}

		public virtual GridNode GetNodeAt(double x, double y)
		{
			// The cast expects the stored item to be a GridNode, which is the type the CreateNode
			// override below builds.
			return (GridNode)vmethod_1(x, y);
		}

		protected override GridItem CreateNode(double x, double y)
		{
			return new GridNode(x, y, double_2, double_3);
		}
	}
}
