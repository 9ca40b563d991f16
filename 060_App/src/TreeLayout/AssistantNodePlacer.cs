/*
 * Lays out a subtree whose root has some children marked as assistants. The marks come from a
 * boolean per-node data provider under AssistantKey. The nested AssistantLayouter context does the
 * moving. In Apply it moves every unmarked child of the root under a new 1x1 dummy node, which it
 * links from the root and hands to the bus-creating child placer. Compute reorders one unmarked
 * root edge and delegates the whole shape to LastOnBottomPlacer. Reset moves the dummy's children
 * back to the root, prefixes their paths with the route through the dummy, and deletes the dummy.
 */
using System;
using System.Collections;
using GraphLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
namespace TreeLayout
{
	internal class AssistantNodePlacer : TreeLayoutBase
	{
		/// <summary>
		/// Data provider key; targets for which the provider returns true are treated as assistants
		/// and stay attached to the root.
		/// </summary>
		public static readonly object AssistantKey;

		/// <summary>
		/// Placer that Apply assigns to the dummy node, so it lays out the non-assistant children;
		/// it can be replaced through ChildNodePlacer.
		/// </summary>
		private ILayoutStage childNodePlacer;

		private LastOnBottomPlacer lastOnBottomPlacer;

		public AssistantNodePlacer() : this(TreeLayoutBase.OrientationMatrix.Identity)
		{
		}

		/// <summary>
		/// The child placer is built left-edge aligned and then switched to bus creation with
		/// median root alignment; both helpers share the modification matrix.
		/// </summary>
		public AssistantNodePlacer(TreeLayoutBase.OrientationMatrix modificationMatrix) : base(modificationMatrix)
		{
			this.lastOnBottomPlacer = new LastOnBottomPlacer(modificationMatrix);
			this.childNodePlacer = new RootAlignedTreeLayouter(modificationMatrix, TreeLayoutBase.Alignment.LeftEdge);
			((RootAlignedTreeLayouter)this.childNodePlacer).CreateBus = true;
			((RootAlignedTreeLayouter)this.childNodePlacer).RootAlignment = TreeLayoutBase.Alignment.Median;
		}

		/// <summary>
		/// Compute here delegates to LastOnBottomPlacer, so this override only throws if it is
		/// reached.
		/// </summary>
		protected override sbyte ComputeDirection(Vertex localRoot)
		{
			throw new InvalidOperationException("Should not be called");
		}

		/// <summary>
		/// Only the last-on-bottom placer receives the directions, since it computes the shape.
		/// </summary>
		public override void Prepare(Vertex localRoot, IBackingMap directions)
		{
			this.lastOnBottomPlacer.Prepare(localRoot, directions);
		}

		protected virtual GenericTreeLayouter.SubtreeShape GetNodeLayout(Vertex node)
		{
			return (GenericTreeLayouter.SubtreeShape)this.nodeShapeMap.GetValue(node);
		}

		/// <summary>
		/// Leaves get no context, so no dummy node is created for them.
		/// </summary>
		public override ILayoutContext CreateContext(GenericTreeLayouter layouter, LayoutGraph layoutGraph, Vertex localRoot)
		{
			ILayoutContext result;
			if (localRoot.OutDegree == 0)
			{
				result = null;
			}
			else
			{
				result = new AssistantNodePlacer.AssistantLayouter(this, layoutGraph, localRoot);
			}
			return result;
		}

		/// <summary>
		/// Spacing is forwarded to the last-on-bottom placer; the child placer keeps its own value.
		/// </summary>
		public override double Spacing
		{
			set
			{
				base.Spacing = value;
				this.lastOnBottomPlacer.Spacing = value;
			}
		}

		/// <summary>
		/// A leaf's shape is its node shape. Otherwise the maps are stored for GetNodeLayout and
		/// the base class before LastOnBottomPlacer computes the shape.
		/// </summary>
		public override GenericTreeLayouter.SubtreeShape Compute(ITypedAccessor nodeShapes, ITypedAccessor subtreeShapes, LayoutGraph layoutGraph, Vertex localRoot, LayerPlacement layerPlacement)
		{
			GenericTreeLayouter.SubtreeShape result;
			if (localRoot.OutDegree == 0)
			{
				result = (GenericTreeLayouter.SubtreeShape)nodeShapes.GetValue(localRoot);
			}
			else
			{
				this.nodeShapeMap = nodeShapes;
				this.shapeMap = subtreeShapes;
				this.graph = layoutGraph;
				this.nodeLayouts = new ObjectList();
				Edge mainEdge = AssistantNodePlacer.FindNonAssistantEdge(layoutGraph, localRoot);
				// The chosen edge keeps both endpoints but is positioned after the root's current
				// last out-edge, so LastOnBottomPlacer meets it last among the root's edges.
				layoutGraph.ReassignEdgeEnds(mainEdge, mainEdge.Source, mainEdge.Source.LastOutEdge, Toggle.After, mainEdge.Target, null, Toggle.Before);
				result = this.lastOnBottomPlacer.Compute(nodeShapes, subtreeShapes, layoutGraph, localRoot, layerPlacement);
			}
			return result;
		}

		/// <summary>
		/// Without an assistant data provider the first out-edge is returned; when every child is
		/// marked, for example two children both marked, it throws.
		/// </summary>
		private static Edge FindNonAssistantEdge(LayoutGraph layoutGraph, Vertex localRoot)
		{
			ITypedAccessor assistantMarks = layoutGraph.GetDataProvider(AssistantNodePlacer.AssistantKey);
			Edge edge = localRoot.FirstOutEdge;
			while (assistantMarks != null && edge != null && assistantMarks.GetBoolValue(edge.Target))
			{
				edge = edge.NextOutEdge;
			}
			if (edge == null)
			{
				throw new InvalidOperationException("No edge found that is *not* an assistant");
			}
			return edge;
		}

		protected override LayoutNodeWrapper LayoutSubtree(Vertex localRoot, sbyte direction)
		{
			throw new InvalidOperationException("Should not be called");
		}

		public virtual ILayoutStage ChildNodePlacer
		{
			get
			{
				return this.childNodePlacer;
			}
			set
			{
				this.childNodePlacer = value;
			}
		}

		public override IComparer CreateComparer()
		{
			return null;
		}

		static AssistantNodePlacer()
		{
			AssistantNodePlacer.AssistantKey = "y.layout.tree.AssistantPlacer.ASSISTANT_DPKEY";
		}

		/// <summary>
		/// Context that moves the root's unmarked children under a dummy node in Apply and back to
		/// the root in Reset.
		/// </summary>
		private class AssistantLayouter : ILayoutContext
		{
			internal readonly EdgeAnchorer assistantState;

			private readonly LayoutGraph graph;

			private readonly Vertex root;

			/// <summary>
			/// Edge from the root to the dummy, set at the end of Apply; Reset needs it, so Apply
			/// must run first.
			/// </summary>
			private Edge dummyEdge;

			private readonly AssistantNodePlacer owner;

			internal AssistantLayouter(AssistantNodePlacer owner, LayoutGraph graph, Vertex root)
			{
				this.owner = owner;
				this.assistantState = new EdgeAnchorer();
				this.graph = graph;
				this.root = root;
			}

			public virtual void Apply(IBackingMap nodePlacers, IBackingMap edgeRouters, IBackingMap comparators)
			{
				// The dummy starts as a 1x1 box at the origin; the layout decides its final
				// position.
				Vertex dummy = this.graph.CreateNode();
				IRectangle dummyLayout = this.graph.GetNodeLayout(dummy);
				dummyLayout.SetSize(1.0, 1.0);
				dummyLayout.SetLocation(0.0, 0.0);
				edgeRouters.SetObject(dummy, this.assistantState);
				ITypedAccessor assistantMarks = this.graph.GetDataProvider(AssistantNodePlacer.AssistantKey);
				Edge firstEdge = this.root.FirstOutEdge;
				if (firstEdge != null)
				{
					IComparer comparer = (IComparer)comparators.GetValue(this.root);
					// With a root comparer, unmarked edges are collected first, then sorted and
					// moved to the dummy in sorted order.
					if (comparer != null)
					{
						EdgeList2 edges = new EdgeList2();
						Edge edge = null;
						Edge next = this.root.FirstOutEdge;
						while (next != null)
						{
							edge = next;
							next = edge.NextOutEdge;
							if (assistantMarks == null || !assistantMarks.GetBoolValue(edge.Target))
							{
								edges.Add(edge);
							}
						}
						edges.SortWith(comparer);
						IEdgeCursor cursor = edges.GetCursor2();
						while (cursor.IsValid)
						{
							this.graph.SetEdgeEnds(cursor.Edge, dummy, cursor.Edge.Target);
							cursor.Advance();
						}
					}
					else
					{
						Edge next = this.root.FirstOutEdge;
						while (next != null)
						{
							Edge edge = next;
							// The next edge is read before the move, because SetEdgeEnds takes the
							// edge out of the root's out-edge list.
							next = edge.NextOutEdge;
							if (assistantMarks == null || !assistantMarks.GetBoolValue(edge.Target))
							{
								this.graph.SetEdgeEnds(edge, dummy, edge.Target);
							}
						}
					}
				}
				// Created after the moves, so this edge is not itself moved under the dummy.
				this.dummyEdge = this.graph.CreateEdge(this.root, dummy);
				nodePlacers.SetObject(dummy, this.owner.childNodePlacer);
			}

			/// <summary>
			/// Each dummy out-edge is moved back to the root with path: dummy-edge bends, dummy
			/// center, then its own bends. For example, bend A, center C and child bend B give A,
			/// C, B. It starts at the dummy edge's source point.
			/// </summary>
			public virtual void Reset()
			{
				Vertex dummy = this.dummyEdge.Target;
				Point2 sourcePoint = this.graph.GetSourcePointAbs(this.dummyEdge);
				ObjectLinkedList points = this.graph.GetPathList(this.dummyEdge);
				points.Add(this.graph.GetCenter(dummy));
				Edge edge = dummy.FirstOutEdge;
				while (edge != null)
				{
					// Read before the move, since SetEdgeEnds takes the edge off the dummy's
					// out-edge list.
					Edge next = edge.NextOutEdge;
					this.graph.SetEdgeEnds(edge, this.root, edge.Target);
					// Each edge's combined list is built from the shared prefix, then gets this
					// edge's own bends appended.
					ObjectLinkedList combined = new ObjectLinkedList((IObjectCollection)points);
					combined.AddAll(this.graph.GetPathList(edge));
					this.graph.SetPath(edge, combined);
					this.graph.SetSourcePointAbs(edge, sourcePoint);
					edge = next;
				}
				// The dummy is removed only after all its out-edges have been moved to the root.
				this.graph.RemoveNode(dummy);
			}
		}
	}
}
