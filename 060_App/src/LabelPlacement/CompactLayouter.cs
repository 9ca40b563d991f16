namespace LabelPlacement
{
	using System;
	using global::Collections;
	using global::App.Geometry;
	using global::App.Maps;
	using global::GraphAlgorithms;

	/// <summary>
	/// The labelers' post-processing step: after the placer has chosen a position for every label, it
	/// moves the selected labels in small steps (at most StepLimit per pass, over Passes passes)
	/// towards their node or edge, horizontally and/or vertically, and takes a step only where the
	/// label keeps Spacing from every node and every other label. With PreferOriginal, labels that
	/// are already clear of everything stay where the placer put them, and only overlapping labels
	/// are moved, to the nearest clear position. A moved label takes the model parameter its label
	/// model gives for the new box. Written from its callers (AbstractLabelingAlgorithm,
	/// ConflictGraphPlacer); the class was in no file.
	/// </summary>
	internal class CompactLayouter
	{
		private int passes = 5;

		private double stepLimit = 35.0;

		private double spacing = 5.0;

		private bool horizontalEnabled = true;

		private bool verticalEnabled = true;

		private bool preferOriginal;

		private LayoutGraph graph;

		private object[] labels;

		private Rectangle2[] boxes;

		private Rectangle2[] owners;

		private Vertex[] ownerNodes;

		public virtual void SetPasses(double value)
		{
			passes = Math.Max(1, (int)value);
		}

		public virtual void SetStepLimit(double value)
		{
			stepLimit = value;
		}

		public virtual void SetSpacing(double value)
		{
			spacing = value;
		}

		public virtual void SetHorizontalEnabled(bool value)
		{
			horizontalEnabled = value;
		}

		public virtual void SetVerticalEnabled(bool value)
		{
			verticalEnabled = value;
		}

		public virtual void SetPreferOriginal(bool value)
		{
			preferOriginal = value;
		}

		/// <summary>
		/// A null selection moves every label; otherwise only the labels it marks.
		/// </summary>
		public virtual void Run(LayoutGraph layoutGraph, ITypedAccessor selection)
		{
			if (!horizontalEnabled && !verticalEnabled || stepLimit <= 0.0)
			{
				return;
			}
			graph = layoutGraph;
			CollectLabels();
			bool[] movable = new bool[labels.Length];
			for (int i = 0; i < labels.Length; i++)
			{
				movable[i] = selection == null || selection.GetBoolValue(labels[i]);
			}
			for (int pass = 0; pass < passes; pass++)
			{
				bool moved = false;
				for (int i = 0; i < labels.Length; i++)
				{
					if (movable[i] && (preferOriginal ? MoveToClearPosition(i) : MoveTowardsOwner(i)))
					{
						moved = true;
					}
				}
				if (!moved)
				{
					break;
				}
			}
			graph = null;
			labels = null;
			boxes = null;
			owners = null;
			ownerNodes = null;
		}

		private void CollectLabels()
		{
			int count = 0;
			for (INodeCursor nodes = graph.GetNodeCursor(); nodes.IsValid; nodes.Advance())
			{
				count += graph.GetNodeLabels(nodes.Node).Length;
			}
			for (IEdgeCursor edges = graph.GetEdgeCursor(); edges.IsValid; edges.Advance())
			{
				count += graph.GetEdgeLabels(edges.Edge).Length;
			}
			labels = new object[count];
			boxes = new Rectangle2[count];
			owners = new Rectangle2[count];
			ownerNodes = new Vertex[count];
			int index = 0;
			for (INodeCursor nodes = graph.GetNodeCursor(); nodes.IsValid; nodes.Advance())
			{
				IRectangle layout = graph.GetNodeLayout(nodes.Node);
				Rectangle2 owner = new Rectangle2(layout.X, layout.Y, layout.Width, layout.Height);
				foreach (ILabelHolder label in graph.GetNodeLabels(nodes.Node))
				{
					labels[index] = label;
					boxes[index] = label.Box;
					ownerNodes[index] = nodes.Node;
					owners[index++] = owner;
				}
			}
			for (IEdgeCursor edges = graph.GetEdgeCursor(); edges.IsValid; edges.Advance())
			{
				Rectangle2 owner = PathBounds(edges.Edge);
				foreach (IEdgeLabelHolder label in graph.GetEdgeLabels(edges.Edge))
				{
					labels[index] = label;
					boxes[index] = label.Box;
					owners[index++] = owner;
				}
			}
		}

		private Rectangle2 PathBounds(Edge edge)
		{
			double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
			for (IObjectIterator points = graph.GetPathList(edge).GetIterator(); points.HasNext;)
			{
				Point2 point = (Point2)points.Next();
				minX = Math.Min(minX, point.XCoord);
				minY = Math.Min(minY, point.YCoord);
				maxX = Math.Max(maxX, point.XCoord);
				maxY = Math.Max(maxY, point.YCoord);
			}
			return new Rectangle2(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// One step of at most StepLimit towards the owner, stopping Spacing short of it; the step
		/// is shortened by halves until the label is clear.
		/// </summary>
		private bool MoveTowardsOwner(int index)
		{
			Rectangle2 box = boxes[index];
			Rectangle2 owner = owners[index];
			double dx = horizontalEnabled ? Gap(box.Left, box.Left + box.Width, owner.Left, owner.Left + owner.Width) : 0.0;
			double dy = verticalEnabled ? Gap(box.Top, box.Top + box.Height, owner.Top, owner.Top + owner.Height) : 0.0;
			double length = Math.Sqrt(dx * dx + dy * dy);
			if (length < 1.0)
			{
				return false;
			}
			double scale = Math.Min(1.0, stepLimit / length);
			for (int attempt = 0; attempt < 4; attempt++, scale /= 2.0)
			{
				if (TryMove(index, box.Left + dx * scale, box.Top + dy * scale, true))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The signed move that brings the interval [min, max] to Spacing from [ownerMin, ownerMax];
		/// 0 when it already is that close.
		/// </summary>
		private double Gap(double min, double max, double ownerMin, double ownerMax)
		{
			if (min > ownerMax + spacing)
			{
				return ownerMax + spacing - min;
			}
			if (max < ownerMin - spacing)
			{
				return ownerMin - spacing - max;
			}
			return 0.0;
		}

		/// <summary>
		/// A label that overlaps something is moved to the nearest clear position within StepLimit
		/// in the enabled directions, searched in Spacing steps.
		/// </summary>
		private bool MoveToClearPosition(int index)
		{
			Rectangle2 box = boxes[index];
			if (IsClear(index, box.Left, box.Top, box.Width, box.Height))
			{
				return false;
			}
			double step = Math.Max(1.0, spacing);
			for (double distance = step; distance <= stepLimit; distance += step)
			{
				if (horizontalEnabled && (TryMove(index, box.Left - distance, box.Top, false) || TryMove(index, box.Left + distance, box.Top, false)))
				{
					return true;
				}
				if (verticalEnabled && (TryMove(index, box.Left, box.Top - distance, false) || TryMove(index, box.Left, box.Top + distance, false)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Asks the label's model for the parameter nearest the wanted box and takes it when the box
		/// the model gives for it is clear (and, towards the owner, actually closer to it).
		/// </summary>
		private bool TryMove(int index, double x, double y, bool mustApproach)
		{
			Rectangle2 box = boxes[index];
			Rectangle2 wanted = new Rectangle2(x, y, box.Width, box.Height);
			object parameter;
			Point2 position;
			ILabelHolder nodeLabel = labels[index] as ILabelHolder;
			if (nodeLabel != null)
			{
				IRectangle node = graph.GetNodeLayout(graph.GetNodeOfLabel(nodeLabel));
				parameter = nodeLabel.LabelModel.GetModelParameter(wanted, node);
				position = nodeLabel.LabelModel.GetPosition(box, node, parameter);
			}
			else
			{
				IEdgeLabelHolder edgeLabel = (IEdgeLabelHolder)labels[index];
				Edge edge = graph.GetEdgeOfLabel(edgeLabel);
				IPathLayout path = graph.GetEdgeLayout(edge);
				IRectangle source = graph.GetNodeLayout(edge.Source);
				IRectangle target = graph.GetNodeLayout(edge.Target);
				parameter = edgeLabel.LabelModel.CreateModelParameter(wanted, path, source, target);
				position = edgeLabel.LabelModel.ComputePosition(box, path, source, target, parameter);
			}
			if (position == null || position.XCoord == box.Left && position.YCoord == box.Top)
			{
				return false;
			}
			if (!IsClear(index, position.XCoord, position.YCoord, box.Width, box.Height))
			{
				return false;
			}
			if (mustApproach && Distance(owners[index], position.XCoord, position.YCoord, box) >= Distance(owners[index], box.Left, box.Top, box))
			{
				return false;
			}
			((ILabelBoxHolder)labels[index]).ModelParameter = parameter;
			boxes[index] = new Rectangle2(position.XCoord, position.YCoord, box.Width, box.Height);
			return true;
		}

		private static double Distance(Rectangle2 owner, double x, double y, Extent size)
		{
			double dx = Math.Max(0.0, Math.Max(owner.Left - (x + size.Width), x - (owner.Left + owner.Width)));
			double dy = Math.Max(0.0, Math.Max(owner.Top - (y + size.Height), y - (owner.Top + owner.Height)));
			return dx * dx + dy * dy;
		}

		/// <summary>
		/// Clear: Spacing away from every other label and every node but a node label's own node.
		/// </summary>
		private bool IsClear(int index, double x, double y, double width, double height)
		{
			for (INodeCursor nodes = graph.GetNodeCursor(); nodes.IsValid; nodes.Advance())
			{
				IRectangle node = graph.GetNodeLayout(nodes.Node);
				if (nodes.Node != ownerNodes[index] && Overlaps(x, y, width, height, node.X, node.Y, node.Width, node.Height))
				{
					return false;
				}
			}
			for (int i = 0; i < boxes.Length; i++)
			{
				if (i != index && Overlaps(x, y, width, height, boxes[i].Left, boxes[i].Top, boxes[i].Width, boxes[i].Height))
				{
					return false;
				}
			}
			return true;
		}

		private bool Overlaps(double x, double y, double width, double height, double ox, double oy, double ow, double oh)
		{
			return x < ox + ow + spacing && ox < x + width + spacing && y < oy + oh + spacing && oy < y + height + spacing;
		}
	}
}
