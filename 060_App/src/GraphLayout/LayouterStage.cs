/*
 * Copies simulated positions back onto node rectangles. NodeMoveStage moves each node part of the
 * way toward its force vertex and reports the largest step taken, while NodeCenteringStage places
 * each node directly on it. Both stages switch to the original graph and layout when given a
 * MappedLayoutGraph, so the original rectangles are the ones updated. Nodes without a force vertex
 * are left where they are.
 */
using System;

namespace GraphLayout;

internal abstract class LayouterStage
{
	protected PausableLayouter Layouter;

	protected App.Maps.LayoutGraph Graph;

	/// <summary>
	/// The graph is checked first. Either null throws ArgumentException, not ArgumentNullException.
	/// </summary>
	protected LayouterStage(PausableLayouter layouter, App.Maps.LayoutGraph graph)
	{
		if (graph == null)
		{
			throw new ArgumentException("LayoutGraph must not be null");
		}
		if (layouter == null)
		{
			throw new ArgumentException("Layouter must not be null");
		}
		Layouter = layouter;
		Graph = graph;
	}

	public class NodeMoveStage : LayouterStage
	{
		public NodeMoveStage(PausableLayouter layouter, App.Maps.LayoutGraph graph)
			: base(layouter, graph)
		{
		}

		public virtual double MoveNodes(double maxStep, double stepFactor)
		{
			Collections.IObjectIterator nodes;
			App.Maps.ILabelLayoutHost layout;
			if (Graph is App.Maps.MappedLayoutGraph)
			{
				GraphAlgorithms.IDataProvider originalGraph = ((App.Maps.MappedLayoutGraph)Graph).OriginalGraph;
				layout = ((App.Maps.MappedLayoutGraph)Graph).OriginalLayout;
				nodes = originalGraph.GetNodes();
			}
			else
			{
				nodes = Graph.GetNodes();
				layout = Graph;
			}
			double maxMove = 0.0;
			while (nodes.HasNext)
			{
				object current = nodes.Next();
				IVertex vertex = Layouter.GetForceNode(current);
				if (vertex == null)
				{
					continue;
				}
				App.Maps.IRectangle bounds = layout.GetNodeLayout(current);
				double centerX = bounds.X + bounds.Width / 2.0;
				double centerY = bounds.Y + bounds.Height / 2.0;
				double targetX = vertex.GetX();
				double targetY = vertex.GetY();
				double dx = targetX - centerX;
				double dy = targetY - centerY;
				double distance = Math.Sqrt(dx * dx + dy * dy);
				// Nodes within 1.5 units of their target stay put and don't affect the returned
				// maximum, so 0.0 means no node moved.
				if (distance > 1.5)
				{
					// Example: a distance of 40, a stepFactor of 0.5 and a maxStep of 10 give a
					// step of 10 along the direction. Subtracting half the size turns the new
					// center back into a corner.
					double step = Math.Min(maxStep, distance * stepFactor);
					maxMove = Math.Max(maxMove, step);
					double x = centerX + step * dx / distance - bounds.Width / 2.0;
					double y = centerY + step * dy / distance - bounds.Height / 2.0;
					bounds.SetLocation(x, y);
				}
			}
			return maxMove;
		}
	}

	public class NodeCenteringStage : LayouterStage
	{
		public NodeCenteringStage(PausableLayouter layouter, App.Maps.LayoutGraph graph)
			: base(layouter, graph)
		{
		}

		public virtual void CenterNodes()
		{
			Collections.IObjectIterator nodes;
			App.Maps.ILabelLayoutHost layout;
			if (Graph is App.Maps.MappedLayoutGraph)
			{
				GraphAlgorithms.IDataProvider originalGraph = ((App.Maps.MappedLayoutGraph)Graph).OriginalGraph;
				layout = ((App.Maps.MappedLayoutGraph)Graph).OriginalLayout;
				nodes = originalGraph.GetNodes();
			}
			else
			{
				nodes = Graph.GetNodes();
				layout = Graph;
			}
			while (nodes.HasNext)
			{
				object current = nodes.Next();
				IVertex vertex = Layouter.GetForceNode(current);
				if (vertex != null)
				{
					App.Maps.IRectangle bounds = layout.GetNodeLayout(current);
					double height = bounds.Height;
					double width = bounds.Width;
					// Subtracting half the width and height puts the rectangle's center exactly on
					// the vertex.
					bounds.SetLocation(vertex.GetX() - width / 2.0, vertex.GetY() - height / 2.0);
				}
			}
		}
	}
}
