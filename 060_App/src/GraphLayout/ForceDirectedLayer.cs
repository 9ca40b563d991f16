/*
 * Sets up a group-aware force-directed layout on an IterativeLayouter. Initialize creates one
 * ForceState and registers its GroupInitializer as the initial hook, its GroupRadiusUpdater as the
 * per-step hook, and a GroupTreeCleanup as the final hook. It also adds two weighted
 * pre-processors: a spring toward each vertex's parent and an attraction from each group toward
 * its children. The primary and secondary models are an edge spring and an all-pairs node
 * repulsion, and PrimaryCount and SecondaryCount read and write their integer exponents.
 */
using System;

namespace GraphLayout;

internal class ForceDirectedLayer : CoolDownOptions
{
	public override void Initialize(IterativeLayouter layouter)
	{
		base.Initialize(layouter);
		layouter.HideGroupNodes = false;
		// One ForceState is shared by the three hooks and the attraction model, so the group tree
		// built by the initial hook is what the step hook and force model read and what the final
		// hook disposes.
		ForceState state = new ForceState();
		layouter.AddInitialHook(state.GetPostStep());
		layouter.AddStepHook(state.GetPreStep());
		layouter.AddFinalHook(state.CreateCleanupStep());
		// Both pre-processors get WeightedCalculator wrappers with identical arguments; only the
		// wrapped force differs.
		layouter.AddPreProcessor(new WeightedCalculator(new ParentSpringForce(), WeightedCalculator.Constant, 0.0, 200.0));
		layouter.AddPreProcessor(new WeightedCalculator(state.GetForceModel(), WeightedCalculator.Constant, 0.0, 200.0));
	}

	internal override IFunctionEvaluator CreatePrimaryModel()
	{
		return new EdgeSpringForce();
	}

	internal override IFunctionEvaluator CreateSecondaryModel()
	{
		return new NodeRepulsionForce();
	}

	public override int SecondaryCount
	{
		get
		{
			// Assumes the secondary core calculator is a NodeRepulsionForce; any other type makes
			// the cast throw InvalidCastException.
			return ((NodeRepulsionForce)secondaryParam.CoreCalculator).Exponent;
		}
		set
		{
			((NodeRepulsionForce)secondaryParam.CoreCalculator).Exponent = value;
		}
	}

	public override int PrimaryCount
	{
		get
		{
			// Same cast rule as SecondaryCount, here for EdgeSpringForce.
			return ((EdgeSpringForce)primaryParam.CoreCalculator).Exponent;
		}
		set
		{
			((EdgeSpringForce)primaryParam.CoreCalculator).Exponent = value;
		}
	}

	internal sealed class ForceState
	{
		/// <summary>
		/// Null when the graph has no groups or after cleanup; every reader checks for null and
		/// then does nothing.
		/// </summary>
		internal Ranking.GroupTree groupTree;

		/// <summary>
		/// Descendants of the tree root, set only for grouped graphs; both group passes walk it
		/// from LastCell through GetNext.
		/// </summary>
		internal GraphAlgorithms.NodeList NodeOrder;

		internal IWorkItem preStep;

		internal IWorkItem postStep;

		internal IFunctionEvaluator forceModel;

		/// <summary>
		/// The hook and model objects are created once per ForceState and reused on every run,
		/// while CreateCleanupStep builds a new cleanup object on each call.
		/// </summary>
		public ForceState()
		{
			preStep = new GroupRadiusUpdater(this);
			postStep = new GroupInitializer(this);
			forceModel = new GroupChildAttraction(this);
		}

		public IWorkItem GetPreStep()
		{
			return preStep;
		}

		public IWorkItem GetPostStep()
		{
			return postStep;
		}

		public IFunctionEvaluator GetForceModel()
		{
			return forceModel;
		}

		public IWorkItem CreateCleanupStep()
		{
			return new GroupTreeCleanup(this);
		}

		private sealed class GroupTreeCleanup : IWorkItem
		{
			private readonly ForceState state;

			public GroupTreeCleanup(ForceState state)
			{
				this.state = state;
			}

			/// <summary>
			/// Dropping the reference after Dispose makes a second run of this step do nothing, and
			/// leaves the other hooks inert until the initializer builds a new tree.
			/// </summary>
			public void Process(SimulationContext context, EnergyModel model)
			{
				if (state.groupTree != null)
				{
					state.groupTree.Dispose();
					state.groupTree = null;
				}
			}
		}

		internal sealed class GroupChildAttraction : IFunctionEvaluator
		{
			private readonly ForceState state;

			/// <summary>
			/// Only group nodes get a contribution. For each child it sets the group-to-child
			/// offset scaled by 1/radius, where the radius is the group's GetMaxY value. Example: a
			/// child offset (30, 40, 0) from a group with radius 50 gives (0.6, 0.8, 0). With no
			/// tree or a non-group vertex, result is returned untouched.
			/// </summary>
			public IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
			{
				Ranking.GroupTree tree = state.groupTree;
				GraphAlgorithms.Vertex node = vertex.GetNode();
				if (tree != null && tree.IsGroupNode(node))
				{
					IVector position = vertex.GetVector();
					IDiagram layout = context.Layout;
					double radius = vertex.GetMaxY();
					for (GraphAlgorithms.ChainLink cell = tree.GetChildren(node).FirstCell; cell != null; cell = cell.GetPrevious())
					{
						GraphAlgorithms.Vertex child = (GraphAlgorithms.Vertex)cell.Info;
						IVertex childVertex = layout.GetVertex(child);
						IVector childPosition = childVertex.GetVector();
						double dx = childPosition.GetX() - position.GetX();
						double dy = childPosition.GetY() - position.GetY();
						double dz = childPosition.GetZ() - position.GetZ();
						double distance = Math.Sqrt(dx * dx + dy * dy + dz * dz);
						// A child closer than 0.001 to the group's position has no usable
						// direction, so it adds nothing.
						if (!(distance < 0.001))
						{
							// A zero radius is replaced by 0.001 so that 1/radius stays finite.
							if (radius == 0.0)
							{
								radius = 0.001;
							}
							double factor = 1.0 / radius;
							result.SetCoordinates(dx * factor, dy * factor, dz * factor);
						}
					}
				}
				return result;
			}

			internal GroupChildAttraction(ForceState state)
			{
				this.state = state;
			}
		}

		internal sealed class GroupRadiusUpdater : IWorkItem
		{
			private readonly ForceState state;

			/// <summary>
			/// Runs every step and recomputes each group's radius from the current bounding box of
			/// its children. Each child is widened by its own radius, and the third axis uses
			/// GetWidth.
			/// </summary>
			public void Process(SimulationContext context, EnergyModel model)
			{
				Ranking.GroupTree tree = state.groupTree;
				if (tree == null)
				{
					return;
				}
				for (GraphAlgorithms.ChainLink cell = state.NodeOrder.LastCell; cell != null; cell = cell.GetNext())
				{
					GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
					// Selected group nodes keep their radius unchanged.
					if (!tree.IsGroupNode(node) || model.GetVertex(node).IsSelected())
					{
						continue;
					}
					GraphAlgorithms.NodeList children = tree.GetChildren(node);
					double minX = double.MaxValue;
					double minY = double.MaxValue;
					double minZ = double.MaxValue;
					double maxX = double.MinValue;
					double maxY = double.MinValue;
					double maxZ = double.MinValue;
					for (GraphAlgorithms.ChainLink childCell = children.FirstCell; childCell != null; childCell = childCell.GetPrevious())
					{
						GraphAlgorithms.Vertex child = (GraphAlgorithms.Vertex)childCell.Info;
						IVertex childVertex = model.GetVertex(child);
						double x = childVertex.GetX();
						double y = childVertex.GetY();
						double z = childVertex.GetWidth();
						double radius = childVertex.GetMaxY();
						minX = Math.Min(minX, x - radius);
						maxX = Math.Max(maxX, x + radius);
						minY = Math.Min(minY, y - radius);
						maxY = Math.Max(maxY, y + radius);
						minZ = Math.Min(minZ, z - radius);
						maxZ = Math.Max(maxZ, z + radius);
					}
					EnergyModel.NodeEnergy energy = model.GetNodeState(node);
					double extent = (maxX - minX) / 2.0;
					extent = Math.Max(extent, (maxY - minY) / 2.0);
					extent = Math.Max(extent, (maxZ - minZ) / 2.0);
					// A group with no children keeps its MaxValue/MinValue seeds, so every span is
					// negatively infinite and the 50 floor sets the extent.
					extent = Math.Max(50.0, extent);
					// Blends the old radius with the new extent instead of jumping. Example: an
					// old radius of 100 and an extent of 60 give 0.4·100 + 0.6·60 = 76.
					energy.Radius = energy.GetMaxY() * 0.4 + extent * 0.6;
				}
			}

			internal GroupRadiusUpdater(ForceState state)
			{
				this.state = state;
			}
		}

		internal sealed class GroupInitializer : IWorkItem
		{
			private readonly ForceState state;

			/// <summary>
			/// Clears state first, so an ungrouped graph leaves the tree null and turns the other
			/// hooks and the attraction model into no-ops for this run.
			/// </summary>
			public void Process(SimulationContext context, EnergyModel model)
			{
				state.groupTree = null;
				state.NodeOrder = null;
				App.Maps.LayoutGraph graph = model.GetBox();
				if (!Ranking.GroupTree.IsGrouped(graph))
				{
					return;
				}
				Ranking.GroupTree tree = new Ranking.GroupTree(graph);
				state.groupTree = tree;
				for (GraphAlgorithms.INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					GraphAlgorithms.Vertex node = cursor.Node;
					EnergyModel.NodeEnergy energy = model.GetNodeState(node);
					if (tree.IsGroupNode(node))
					{
						// Every group node gets FixedX set on its node state.
						energy.FixedX = true;
					}
					// Top-level nodes, whose parent is the root, get no Parent.
					if (!object.ReferenceEquals(tree.GetParent(node), tree.Root))
					{
						energy.Parent = model.GetVertex(tree.GetParent(node));
					}
				}
				state.NodeOrder = tree.GetDescendants(tree.Root);
				// Example: a view 800 wide and 600 high gives a spacing of 700.
				double spacing = context.ViewHeight * 0.5 + context.ViewWidth * 0.5;
				for (GraphAlgorithms.ChainLink cell = state.NodeOrder.LastCell; cell != null; cell = cell.GetNext())
				{
					GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
					if (!tree.IsGroupNode(node) || model.GetVertex(node).IsSelected())
					{
						continue;
					}
					double area = 0.0;
					GraphAlgorithms.NodeList children = tree.GetChildren(node);
					double minX = double.MaxValue;
					double minY = double.MaxValue;
					double minZ = double.MaxValue;
					double maxX = double.MinValue;
					double maxY = double.MinValue;
					double maxZ = double.MinValue;
					for (GraphAlgorithms.ChainLink childCell = children.FirstCell; childCell != null; childCell = childCell.GetPrevious())
					{
						GraphAlgorithms.Vertex child = (GraphAlgorithms.Vertex)childCell.Info;
						IVertex childVertex = model.GetVertex(child);
						double childRadius = childVertex.GetMaxY();
						// Accumulates 3·r² per child as a rough area estimate.
						area += childRadius * childRadius * 3.0;
						double x = childVertex.GetX();
						double y = childVertex.GetY();
						double z = childVertex.GetWidth();
						double radius = childVertex.GetMaxY();
						minX = Math.Min(minX, x - radius);
						maxX = Math.Max(maxX, x + radius);
						minY = Math.Min(minY, y - radius);
						maxY = Math.Max(maxY, y + radius);
						minZ = Math.Min(minZ, z - radius);
						maxZ = Math.Max(maxZ, z + radius);
					}
					// The +1 keeps the division defined for a childless group. The drag then
					// reduces to spacing, and Drag becomes 0.9·spacing.
					double cellArea = area / (double)(children.Count + 1);
					cellArea = Math.Sqrt(cellArea) + spacing * 0.9;
					cellArea *= cellArea;
					// Example: two children of radius 10 with a spacing of 100. The area is 600
					// and 600/3 = 200. Then (√200 + 90)² ≈ 10846, √(10846·2)·0.5 + 100 ≈ 173.6,
					// and Drag ≈ 156.3.
					double drag = Math.Sqrt(cellArea * (double)children.Count) * 0.5 + spacing;
					EnergyModel.NodeEnergy energy = model.GetNodeState(node);
					energy.Drag = drag * 0.9;
					double extent = (maxX - minX) / 2.0;
					extent = Math.Max(extent, (maxY - minY) / 2.0);
					extent = Math.Max(extent, (maxZ - minZ) / 2.0);
					extent = Math.Max(50.0, extent);
					// The initial radius is the plain extent; later steps blend it through
					// GroupRadiusUpdater.
					energy.Radius = extent;
				}
			}

			internal GroupInitializer(ForceState state)
			{
				this.state = state;
			}
		}
	}

	internal sealed class ParentSpringForce : IFunctionEvaluator
	{
		/// <summary>
		/// Pulls a vertex toward its unselected parent only when it lies farther away than half the
		/// parent's GetCenterX value. The pull has magnitude overshoot/half, which factor·distance
		/// yields. Example: a distance of 150 and a GetCenterX of 200 give half 100 and overshoot
		/// 50, so the magnitude is 0.5.
		/// </summary>
		public IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
		{
			IVertex parent = vertex.GetParent();
			if (parent != null && !parent.IsSelected())
			{
				IVector position = vertex.GetVector();
				IVector parentPosition = parent.GetVector();
				double dx = parentPosition.GetX() - position.GetX();
				double dy = parentPosition.GetY() - position.GetY();
				double dz = parentPosition.GetZ() - position.GetZ();
				double distance = Math.Sqrt(dx * dx + dy * dy + dz * dz);
				double overshoot = distance - parent.GetCenterX() * 0.5;
				// When the half size is non-negative, passing this check also means the distance
				// is at least 0.001, so dividing by distance below stays finite.
				if (overshoot < 0.001)
				{
					return result;
				}
				double halfSize = parent.GetCenterX() * 0.5;
				if (halfSize == 0.0)
				{
					halfSize = 0.001;
				}
				double factor = overshoot / (halfSize * distance);
				// A parent whose GetMaxY exceeds its GetCenterX pulls harder by √(ratio). Example:
				// 800 over 200 doubles the pull.
				if (parent.GetMaxY() > parent.GetCenterX())
				{
					factor *= Math.Sqrt(parent.GetMaxY() / parent.GetCenterX());
				}
				result.Set(dx * factor, dy * factor, dz * factor);
			}
			return result;
		}
	}

	internal sealed class NodeRepulsionForce : IFunctionEvaluator
	{
		/// <summary>
		/// With the default exponent of 2, the case-2 branch is used.
		/// </summary>
		private int exponent = 2;

		public int Exponent
		{
			get
			{
				return exponent;
			}
			set
			{
				exponent = value;
			}
		}

		/// <summary>
		/// Pushes this vertex away from every other unselected node that is neither its ancestor
		/// nor its descendant. The push has magnitude (ViewWidth/gap)^exponent, where gap is the
		/// distance minus both radii, floored at 0.001. Example: ViewWidth 100, distance 50 and
		/// radii 10 and 15 give gap 25, so exponent 2 yields 16. This scans every node, so each
		/// call costs time linear in the node count.
		/// </summary>
		public IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
		{
			GraphAlgorithms.Vertex node = vertex.GetNode();
			IVector position = vertex.GetVector();
			IDiagram layout = context.Layout;
			double radius = vertex.GetMaxY();
			for (GraphAlgorithms.INodeCursor cursor = layout.GetBox().GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				GraphAlgorithms.Vertex other = cursor.Node;
				if (object.ReferenceEquals(other, node))
				{
					continue;
				}
				IVertex otherVertex = layout.GetVertex(other);
				if (otherVertex.IsSelected())
				{
					continue;
				}
				bool related = false;
				// The check for "other is under this vertex" runs only when this vertex IsValid,
				// and the check for "this vertex is under other" only when other IsValid.
				if (vertex.IsValid())
				{
					for (IVertex ancestor = otherVertex.GetParent(); ancestor != null; ancestor = ancestor.GetParent())
					{
						if (object.ReferenceEquals(ancestor, vertex))
						{
							related = true;
							break;
						}
					}
					if (!related && otherVertex.IsValid())
					{
						for (IVertex ancestor = vertex.GetParent(); ancestor != null; ancestor = ancestor.GetParent())
						{
							if (object.ReferenceEquals(ancestor, otherVertex))
							{
								related = true;
								break;
							}
						}
					}
				}
				else if (otherVertex.IsValid())
				{
					for (IVertex ancestor = vertex.GetParent(); ancestor != null; ancestor = ancestor.GetParent())
					{
						if (object.ReferenceEquals(ancestor, otherVertex))
						{
							related = true;
							break;
						}
					}
				}
				if (related)
				{
					continue;
				}
				IVector otherPosition = otherVertex.GetVector();
				double dx = position.GetX() - otherPosition.GetX();
				double dy = position.GetY() - otherPosition.GetY();
				double dz = position.GetZ() - otherPosition.GetZ();
				double distance = Math.Sqrt(dx * dx + dy * dy + dz * dz);
				// Coincident nodes have no direction and are skipped.
				if (!(distance == 0.0))
				{
					double otherRadius = otherVertex.GetMaxY();
					double gap = Math.Max(distance - (radius + otherRadius), 0.001);
					double strength = context.ViewWidth;
					double factor;
					switch (exponent)
					{
					case 1:
						factor = strength / (gap * distance);
						break;
					case 2:
						factor = strength * strength / (gap * gap * distance);
						break;
					default:
						factor = PowerMath.Pow(strength / gap, exponent) / distance;
						break;
					}
					result.SetCoordinates(dx * factor, dy * factor, dz * factor);
				}
			}
			return result;
		}
	}

	internal sealed class EdgeSpringForce : IFunctionEvaluator
	{
		private int exponent = 1;

		private int externalExponent = 1;

		private double externalLengthFactor = 1.0;

		public int Exponent
		{
			get
			{
				return exponent;
			}
			set
			{
				exponent = value;
			}
		}

		public int ExternalExponent
		{
			get
			{
				return externalExponent;
			}
			set
			{
				externalExponent = value;
			}
		}

		public double ExternalLengthFactor
		{
			get
			{
				return externalLengthFactor;
			}
			set
			{
				externalLengthFactor = value;
			}
		}

		/// <summary>
		/// Attracts this vertex toward the opposite end of each incident edge, with magnitude
		/// (distance/length)^mode. The length comes from the edge point's GetOffsetY. Example: a
		/// distance of 120 and a length of 60 give 2 for mode 1 and 4 for mode 2. Self-loops are
		/// skipped.
		/// </summary>
		public IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
		{
			GraphAlgorithms.Vertex node = vertex.GetNode();
			IVector position = vertex.GetVector();
			IVertex parent = vertex.GetParent();
			result.Normalize();
			for (GraphAlgorithms.IEdgeCursor cursor = node.EnumerateIncidentEdges(); cursor.IsValid; cursor.Advance())
			{
				GraphAlgorithms.Edge edge = cursor.Edge;
				GraphAlgorithms.Vertex other = edge.GetOpposite(node);
				if (object.ReferenceEquals(other, node))
				{
					continue;
				}
				IDiagram layout = context.Layout;
				IVertex otherVertex = layout.GetVertex(other);
				double length = layout.GetPoint(edge).GetOffsetY();
				int mode = exponent;
				// Endpoints with different parents use the external length factor and exponent. If
				// either endpoint IsValid, edges between an ancestor and its descendant are
				// dropped entirely.
				if (!object.ReferenceEquals(parent, otherVertex.GetParent()))
				{
					length *= externalLengthFactor;
					mode = externalExponent;
					if (vertex.IsValid() || otherVertex.IsValid())
					{
						bool related = false;
						for (IVertex ancestor = otherVertex.GetParent(); ancestor != null; ancestor = ancestor.GetParent())
						{
							if (object.ReferenceEquals(ancestor, vertex))
							{
								related = true;
								break;
							}
						}
						if (!related)
						{
							for (IVertex ancestor = parent; ancestor != null; ancestor = ancestor.GetParent())
							{
								if (object.ReferenceEquals(ancestor, otherVertex))
								{
									related = true;
									break;
								}
							}
						}
						if (related)
						{
							continue;
						}
					}
				}
				IVector otherPosition = otherVertex.GetVector();
				double dx = otherPosition.GetX() - position.GetX();
				double dy = otherPosition.GetY() - position.GetY();
				double dz = otherPosition.GetZ() - position.GetZ();
				double distance = Math.Sqrt(dx * dx + dy * dy + dz * dz);
				if (!(distance < 0.001))
				{
					// A zero length is replaced by 0.001 to keep the divisions finite.
					if (length == 0.0)
					{
						length = 0.001;
					}
					double factor;
					switch (mode)
					{
					case 1:
						factor = 1.0 / length;
						break;
					case 2:
						factor = distance / (length * length);
						break;
					default:
						factor = PowerMath.Pow(distance / length, mode) / distance;
						break;
					}
					result.SetCoordinates(dx * factor, dy * factor, dz * factor);
				}
			}
			return result;
		}
	}
}
