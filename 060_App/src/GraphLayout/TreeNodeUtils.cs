/*
 * Builds a partition tree that mirrors a group hierarchy, and provides cursor-based tree
 * utilities, traversal visitors and a wrapper that attaches one data value to each tree side.
 * BuildSpanningTree walks a group tree and creates a DepthTreeNode partition for every child
 * vertex. NodeVisitor drives breadth-first, depth-first and post-order walks through any
 * IListCursor tree, handing each cursor to an IVisitable. DataMappedGraph and
 * TreeNodeUtils.StringVisitor use those walks to fill a side-to-data map or build a text dump.
 * LabelLayoutStage runs constraint-graph layout phases in a fixed order, times each phase and
 * writes the final node positions into a store.
 */
using System;

namespace GraphLayout
{
	internal class SpanningTreeBuilder : object
	{
		/// <summary>
		/// pendingNodes and pendingParents are pushed and popped together, so each popped group
		/// vertex is paired with the partition created for it. Top-level children hang under the
		/// root partition's cursor. Only group vertices are queued, so other vertices get a
		/// partition but are never expanded. Because both lists use PushFirst, the walk is last-in
		/// first-out.
		/// </summary>
		public static PartitionTree BuildSpanningTree(App.Maps.LayoutGraph layoutGraph)
		{
			Ranking.GroupTree groupTree = new Ranking.GroupTree(layoutGraph);
			PartitionTree tree = new PartitionTree((GraphAlgorithms.Graph2)layoutGraph);
			GraphAlgorithms.ObjectLinkedList pendingNodes = new GraphAlgorithms.ObjectLinkedList();
			GraphAlgorithms.ObjectLinkedList pendingParents = new GraphAlgorithms.ObjectLinkedList();
			tree.SetRootPartition(null);
			pendingParents.PushFirst(tree.GetCursor());
			pendingNodes.PushFirst(groupTree.Root);
			while (!pendingNodes.Empty)
			{
				GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)pendingNodes.PopFirst();
				// The cast requires both the value from tree.GetCursor() and every pushed
				// partition to be a DepthTreeNode.
				DepthTreeNode parent = (DepthTreeNode)pendingParents.PopFirst();
				GraphAlgorithms.INodeCursor cursor = groupTree.GetChildren(node).GetNodeCursor();
				while (cursor.IsValid)
				{
					GraphAlgorithms.Vertex child = cursor.Node;
					DepthTreeNode partition = tree.CreatePartition(parent, null, child);
					parent.AddChild(partition);
					if (groupTree.IsGroupNode(child))
					{
						pendingParents.PushFirst(partition);
						pendingNodes.PushFirst(child);
					}
					cursor.Advance();
				}
			}
			// The group tree is disposed once the walk ends; the returned partition tree stays
			// with the caller.
			groupTree.Dispose();
			return tree;
		}
	}
	internal class DepthTreeNode : Side
	{
		public DepthTreeNode()
			: this(null, null, null)
		{
		}

		public DepthTreeNode(DepthTreeNode parent, GraphAlgorithms.ObjectLinkedList children, GraphAlgorithms.Vertex node)
			: base(parent, children)
		{
			this.node = node;
		}

		public virtual GraphAlgorithms.Vertex Node
		{
			get
			{
				return this.node;
			}
			set
			{
				this.node = value;
			}
		}

		public override string ToString()
		{
			// depth is inherited from Side and is not set here.
			return "\n\nNode: " + this.node + "\nDepth: " + this.depth;
		}

		protected GraphAlgorithms.Vertex node;
	}
	internal class TreeNodeUtils
	{

		/// <summary>
		/// Keeps replacing the cursor with its Clone() result until IsFirst() holds; a start that
		/// is already first is returned unchanged.
		/// </summary>
		public static IListCursor GetRoot(IListCursor start)
		{
			IListCursor result = start;
			while (!result.IsFirst())
			{
				result = result.Clone();
			}
			return result;
		}

		public static bool HaveSameParent(IListCursor first, IListCursor second)
		{
			// Returns false as soon as either cursor is first; otherwise it compares the two
			// Clone() results with ==.
			return !first.IsFirst() && !second.IsFirst() && first.Clone() == second.Clone();
		}

		/// <summary>
		/// Levels the cursors first: i is stepped through Clone() while its GetPosition() exceeds
		/// j's, then j while it is below i's. After that both are stepped together until
		/// HaveSameParent is true, and the returned pair holds the two cursors just below the
		/// shared ancestor. It throws if either input IsFirst.
		/// </summary>
		public static IListCursor[] GetChildrenOfCommonAncestor(IListCursor first, IListCursor second)
		{
			IListCursor[] result;
			if (!first.IsFirst() && !second.IsFirst())
			{
				IListCursor i = first;
				IListCursor j = second;
				while (i.GetPosition() > j.GetPosition())
				{
					i = i.Clone();
				}
				while (i.GetPosition() < j.GetPosition())
				{
					j = j.Clone();
				}
				while (!TreeNodeUtils.HaveSameParent(i, j))
				{
					i = i.Clone();
					j = j.Clone();
				}
				result = new IListCursor[]
				{
					i,
					j
				};
			}
			else
			{
				throw new System.Exception("Node is Root Node !!");
			}
			return result;
		}

		public static IListCursor GetCommonAncestor(IListCursor first, IListCursor second)
		{
			// The ancestor is obtained by one more Clone() on the first cursor of the pair.
			return TreeNodeUtils.GetChildrenOfCommonAncestor(first, second)[0].Clone();
		}

		/// <summary>
		/// Uses the same position levelling as GetChildrenOfCommonAncestor but never steps both
		/// cursors together. It returns a cursor only when levelling makes them the same reference,
		/// and null otherwise.
		/// </summary>
		public static IListCursor FindCommonAncestor(IListCursor first, IListCursor second)
		{
			IListCursor result;
			if (!first.IsFirst() && !second.IsFirst())
			{
				IListCursor i = first;
				IListCursor j = second;
				while (i.GetPosition() > j.GetPosition())
				{
					i = i.Clone();
				}
				// i was lowered to j's position and now equals j, so j is the ancestor of first.
				if (i == j)
				{
					result = j;
				}
				else
				{
					while (i.GetPosition() < j.GetPosition())
					{
						j = j.Clone();
					}
					if (i == j)
					{
						result = i;
					}
					else
					{
						result = null;
					}
				}
			}
			else
			{
				throw new System.Exception("Node is Root Node !!");
			}
			return result;
		}

		/// <summary>
		/// Breadth-first search that returns the first cursor whose IsLast() is true. It finds the
		/// shallowest such cursor, and the leftmost one at that depth in GetItem order. The loop
		/// checks no empty queue, so it relies on the walk reaching such a cursor.
		/// </summary>
		public static IListCursor FindFirstLeaf(IListCursor start)
		{
			IListCursor result = null;
			bool found = false;
			GraphAlgorithms.ObjectLinkedList queue = new GraphAlgorithms.ObjectLinkedList();
			queue.AddLast(start);
			while (!found)
			{
				result = (IListCursor)queue.PopFirst();
				if (result.IsLast())
				{
					found = true;
				}
				else
				{
					for (GraphAlgorithms.ICursor children = result.GetItem(); children.IsValid; children.Advance())
					{
						queue.AddLast((IListCursor)children.Current);
					}
				}
			}
			return result;
		}

		public static string FormatNodes(IListCursor start)
		{
			// Joins the ToString() of every reachable cursor in breadth-first order.
			StringVisitor visitor = new StringVisitor();
			NodeVisitor.VisitBreadthFirst(visitor, start);
			return visitor.ToString();
		}

		public static string FormatGraph(ICursorOwner owner)
		{
			return TreeNodeUtils.FormatNodes(owner.GetCursor());
		}

		public class StringVisitor : IVisitable
		{


			public virtual void Accept(IListCursor cursor)
			{
				this.text += cursor.ToString();
			}

			public override string ToString()
			{
				return this.text;
			}

			/// <summary>
			/// Starts empty, so a walk that visits nothing formats as an empty string.
			/// </summary>
			internal string text = string.Empty;
		}
	}
	/// <summary>
	/// Keeps the wrapped graph unchanged and stores per-Side data in a separate map.
	/// </summary>
	internal class DataMappedGraph : ICursorOwner
	{
		public DataMappedGraph(PartitionFactory graph)
		{
			this.graph = graph;
			this.map = new HashMap();
		}

		/// <summary>
		/// After clearing, GetCursor no longer finds the root's data until the map is filled again.
		/// </summary>
		public virtual void ClearMap()
		{
			this.map.Clear();
		}

		public virtual PartitionFactory Graph
		{
			get
			{
				return this.graph;
			}
		}

		/// <summary>
		/// Returns the data mapped to the wrapped graph's root side rather than that side itself.
		/// It needs VisitAll or SetData to have filled that entry first.
		/// </summary>
		public virtual IListCursor GetCursor()
		{
			Side side = (Side)(object)this.graph.GetCursor();
			return (IListCursor)this.GetData(side);
		}

		public virtual void VisitAll(IValueHolder valueHolder)
		{
			// Walks the wrapped graph depth-first and gives each visited side the next value from
			// valueHolder.
			NodeVisitor.VisitGraphDepthFirst(new DataMappedGraph.DataAssigner(this, valueHolder), this.graph);
		}

		public virtual void SetData(Side side, object data)
		{
			this.map.Put(side, data);
		}

		public virtual object GetData(Side side)
		{
			return this.map.Get(side);
		}

		protected PartitionFactory graph;

		private zaldaNia.yFiles.Util.IMap map;

		protected class DataAssigner : IVisitable
		{
			public DataAssigner(DataMappedGraph owner, IValueHolder valueHolder)
			{
				this.owner = owner;
				this.valueHolder = valueHolder;
			}

			public virtual void Accept(IListCursor cursor)
			{
				Side side = (Side)(object)cursor;
				// GetValue is called once per visited side. A RepresentativeView value is also
				// linked back to its side and to this owner as its lookup.
				object value = this.valueHolder.GetValue();
				this.owner.SetData(side, value);
				if (value is RepresentativeView)
				{
					((RepresentativeView)value).set_Nodes(side);
					((RepresentativeView)value).set_Lookup(this.owner);
				}
			}

			private IValueHolder valueHolder;

			private readonly DataMappedGraph owner;

		}
	}

	internal class NodeValue : RepresentativeView
	{
		public NodeValue()
		{
		}

		public virtual object Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		public override string ToString()
		{
			return this.value.ToString();
		}

		protected Side anchorNode;

		private object value;
	}
	internal class NodeVisitor
	{
		/// <summary>
		/// AddLast with PopFirst makes a FIFO queue, so nodes are visited level by level with
		/// children in GetItem order.
		/// </summary>
		public static void VisitBreadthFirst(IVisitable visitor, IListCursor start)
		{
			GraphAlgorithms.ObjectLinkedList queue = new GraphAlgorithms.ObjectLinkedList();
			queue.AddLast(start);
			while (!queue.Empty)
			{
				IListCursor current = (IListCursor)queue.PopFirst();
				visitor.Accept(current);
				for (GraphAlgorithms.ICursor children = current.GetItem(); children.IsValid; children.Advance())
				{
					queue.AddLast((IListCursor)children.Current);
				}
			}
		}

		public static void VisitGraphDepthFirst(IVisitable visitor, ICursorOwner owner)
		{
			NodeVisitor.VisitDepthFirst(visitor, owner.GetCursor());
		}

		/// <summary>
		/// AddFirst with PopFirst makes a stack, so children are pushed in order and popped in
		/// reverse. For children A, B, C, the walk visits C and its subtree, then B, then A.
		/// </summary>
		public static void VisitDepthFirst(IVisitable visitor, IListCursor start)
		{
			GraphAlgorithms.ObjectLinkedList stack = new GraphAlgorithms.ObjectLinkedList();
			stack.AddFirst(start);
			while (!stack.Empty)
			{
				IListCursor current = (IListCursor)stack.PopFirst();
				visitor.Accept(current);
				for (GraphAlgorithms.ICursor children = current.GetItem(); children.IsValid; children.Advance())
				{
					stack.AddFirst((IListCursor)children.Current);
				}
			}
		}

		public static void VisitGraphBreadthFirst(IVisitable visitor, ICursorOwner owner)
		{
			NodeVisitor.VisitBreadthFirst(visitor, owner.GetCursor());
		}

		/// <summary>
		/// Recursive: every child subtree is fully visited before its parent, and the recursion
		/// depth equals the tree depth.
		/// </summary>
		public static void VisitPostOrder(IVisitable visitor, IListCursor start)
		{
			GraphAlgorithms.ICursor children;
			for (children = start.GetItem(); children.IsValid; children.Advance())
			{
				NodeVisitor.VisitPostOrder(visitor, (IListCursor)children.Current);
			}
			visitor.Accept(start);
		}

		public static void VisitGraphPostOrder(IVisitable visitor, ICursorOwner owner)
		{
			NodeVisitor.VisitPostOrder(visitor, owner.GetCursor());
		}
	}
	internal class LabelLayoutStage
	{
		public virtual OrthogonalRepresentation Graph
		{
			set
			{
				this.representation = value;
			}
		}

		public virtual ISegmentAction MainLayouter
		{
			set
			{
				this.mainLayouter = value;
			}
		}

		public virtual ISegmentVisitor PreLayouter
		{
			set
			{
				this.preLayouter = value;
			}
		}

		public virtual int Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				this.mode = value;
			}
		}

		public virtual bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}

		/// <summary>
		/// Graph and MainLayouter must be set before this call. The steps run in order: build the
		/// horizontal (0) and vertical (1) constraint graphs, run the optional pre-layouter, run
		/// the main layouter, then compact unless Mode is 3. Each node's position is then read from
		/// the segments and both graphs are released. Phase2Time and Phase4Time keep their previous
		/// values when their phase is skipped.
		/// </summary>
		public virtual void ApplyLayout(GraphAlgorithms.IMutableStore positions)
		{
			PausableTimer timer = new PausableTimer();
			ConstraintGraph horizontal = new ConstraintGraph(0, this.representation);
			ConstraintGraph vertical = new ConstraintGraph(1, this.representation);
			this.phase1Time = (int)timer.Elapsed();
			timer.Reset();
			if (this.preLayouter != null)
			{
				this.preLayouter.Visit(this.representation, horizontal, vertical);
				this.phase2Time = (int)timer.Elapsed();
				timer.Reset();
			}
			this.mainLayouter.Apply(this.representation, horizontal, vertical);
			this.phase3Time = (int)timer.Elapsed();
			timer.Reset();
			// With the default mode of 3, compaction is skipped; any other value goes to the
			// compactor as its mode.
			if (this.mode != 3)
			{
				IterativeCompactor compactor = new IterativeCompactor();
				compactor.CompactionMode(this.mode);
				compactor.Apply(this.representation, horizontal, vertical);
				this.phase4Time = (int)timer.Elapsed();
			}
			GraphAlgorithms.INodeCursor cursor = this.representation.Graph().GetNodeCursor();
			while (cursor.IsValid)
			{
				GraphAlgorithms.Vertex node = cursor.Node;
				// Despite the names, x comes from the horizontal graph and y from the vertical
				// one, as the Point2 arguments show.
				double height = vertical.GetSegment(node).Position();
				double width = horizontal.GetSegment(node).Position();
				positions.SetObject(node, new App.Geometry.Point2(width, height));
				cursor.Advance();
			}
			vertical.Release();
			horizontal.Release();
		}

		public static void Trace(ConstraintGraph constraintGraph, string message)
		{
		}

		public virtual int Phase1Time
		{
			get
			{
				return this.phase1Time;
			}
		}

		public virtual int Phase2Time
		{
			get
			{
				return this.phase2Time;
			}
		}

		public virtual int Phase3Time
		{
			get
			{
				return this.phase3Time;
			}
		}

		public virtual int Phase4Time
		{
			get
			{
				return this.phase4Time;
			}
		}

		/// <summary>
		/// Mode defaults to 3, the same value as SideAuto.
		/// </summary>
		public const int SideSource = 0;

		public const int SideTarget = 1;

		public const int SideCenter = 2;

		public const int SideAuto = 3;

		private OrthogonalRepresentation representation;

		private ISegmentVisitor preLayouter;

		private ISegmentAction mainLayouter;

		private bool enabled;

		private int mode = 3;

		private int phase1Time;

		private int phase2Time;

		private int phase3Time;

		private int phase4Time;
	}
}
