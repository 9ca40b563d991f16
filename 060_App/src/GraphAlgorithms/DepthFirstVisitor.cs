/*
 * Runs an iterative depth-first search and reports events through virtual hooks that subclasses
 * override. The hooks cover node entry with its discovery number, edge traversal flagged as tree
 * or non-tree, node exit with its completion number, retreat along a tree edge, and each extra
 * root. An explicit stack of frames replaces recursion. Each frame holds a node, the edge being
 * scanned, the NextEdge scan state and the discovery number. Node states live in a map borrowed
 * from the graph for one run, and undirected runs also borrow an edge map marking used edges.
 */
using System;

namespace GraphAlgorithms
{
	internal class DepthFirstVisitor
	{
		public DepthFirstVisitor()
		{
			this.edgeState = new sbyte[1];
			this.directed = false;
			this.lookFurther = true;
		}

		public virtual bool DirectedMode
		{
			set
			{
				this.directed = value;
			}
		}

		/// <summary>
		/// When true (the default), every node left unvisited after the first search starts a new
		/// search, preceded by OnRootNode.
		/// </summary>
		public virtual bool LookFurtherMode
		{
			set
			{
				this.lookFurther = value;
			}
		}

		public virtual void Run(Graph2 graph)
		{
			if (graph.NodeCount != 0)
			{
				this.RunFrom(graph, graph.FirstNode);
			}
		}

		public virtual void RunFrom(Graph2 graph, Vertex start)
		{
			if (start == null)
			{
				return;
			}
			// Both maps are per run; the finally block returns them to the graph and clears the
			// fields even if a hook throws.
			this.nodeStates = graph.CreateNodeMap();
			if (!this.directed)
			{
				this.visitedEdges = graph.CreateEdgeMap();
			}
			// Numbers start at 1 and keep counting across all roots of one run.
			this.dfsNumber = 0;
			this.completionNumber = 0;
			// Capacity starts at no more than 60 frames; Push grows the arrays when deeper.
			int capacity = Math.Min(60, graph.NodeTally + 3);
			DepthFirstVisitor.TraversalStack stack = new DepthFirstVisitor.TraversalStack(capacity);
			try
			{
				this.Traverse(stack, start);
				if (this.lookFurther)
				{
					INodeCursor cursor = graph.GetNodeCursor();
					while (cursor.IsValid)
					{
						Vertex node = cursor.Node;
						// A null state means never entered; the start node itself gets no
						// OnRootNode call.
						if (this.nodeStates.GetValue(node) == null)
						{
							this.OnRootNode(node);
							this.Traverse(stack, node);
						}
						cursor.Advance();
					}
				}
			}
			finally
			{
				stack = null;
				graph.RegisterNodeMap(this.nodeStates);
				this.nodeStates = null;
				if (!this.directed)
				{
					graph.RegisterEdgeMap(this.visitedEdges);
					this.visitedEdges = null;
				}
			}
		}

		/// <summary>
		/// Resumable iterator over a node's edges, with its position in state[0]. State 0 means not
		/// started, 1 means scanning out edges in directed mode, 2 means scanning out edges before
		/// switching to in edges, and 3 means scanning in edges. An undirected node with no out
		/// edges goes from 0 straight to 3. A null result means the node's edges are used up.
		/// </summary>
		private Edge NextEdge(Vertex node, Edge edge, sbyte[] state)
		{
			switch (state[0])
			{
			case 0:
				if (this.directed)
				{
					state[0] = 1;
					return node.FirstOutEdge;
				}
				Edge first = node.FirstOutEdge;
				if (first == null)
				{
					first = node.FirstInEdge;
					state[0] = 3;
					return first;
				}
				state[0] = 2;
				return first;
			case 1:
				return edge.NextOutEdge;
			case 2:
				Edge next = edge.NextOutEdge;
				if (next == null)
				{
					next = node.FirstInEdge;
					state[0] = 3;
				}
				return next;
			case 3:
				return edge.NextInEdge;
			default:
				throw new Exception();
			}
		}

		/// <summary>
		/// For a tree edge, OnEdgeTraversed fires while the target is still unmarked, then
		/// OnNodeEntered fires after it is marked Entered.
		/// </summary>
		private void Traverse(DepthFirstVisitor.TraversalStack stack, Vertex start)
		{
			this.edgeState[0] = 0;
			Vertex current = start;
			this.nodeStates.SetObject(current, DepthFirstVisitor.Entered);
			this.OnNodeEntered(current, ++this.dfsNumber);
			Edge firstEdge = this.NextEdge(current, null, this.edgeState);
			stack.Push(current, firstEdge, this.edgeState[0], this.dfsNumber);
			while (!stack.IsEmpty())
			{
				Edge edge = stack.PeekEdge();
				this.edgeState[0] = stack.PeekState();
				while (edge != null)
				{
					// Skipping used edges keeps an undirected edge from being reported again from
					// its other end.
					if (!this.directed && this.visitedEdges.GetBoolValue(edge))
					{
						edge = this.NextEdge(current, edge, this.edgeState);
						stack.UpdateEdge(edge, this.edgeState[0]);
					}
					else
					{
						Vertex target;
						if (!this.directed)
						{
							this.visitedEdges.SetBool(edge, true);
							target = edge.GetOpposite(current);
						}
						else
						{
							target = edge.Target;
						}
						if (this.nodeStates.GetValue(target) == null)
						{
							this.OnEdgeTraversed(edge, target, true);
							this.nodeStates.SetObject(target, DepthFirstVisitor.Entered);
							current = target;
							this.OnNodeEntered(current, ++this.dfsNumber);
							this.edgeState[0] = 0;
							edge = this.NextEdge(current, null, this.edgeState);
							stack.Push(current, edge, this.edgeState[0], this.dfsNumber);
						}
						else
						{
							this.OnEdgeTraversed(edge, target, false);
							edge = this.NextEdge(current, edge, this.edgeState);
							stack.UpdateEdge(edge, this.edgeState[0]);
						}
					}
				}
				// The node's scan is exhausted, so it reports the discovery number kept in its
				// frame together with the next completion number.
				this.OnNodeExited(current, stack.PeekNumber(), ++this.completionNumber);
				this.nodeStates.SetObject(current, DepthFirstVisitor.Exited);
				stack.Pop();
				if (!stack.IsEmpty())
				{
					// The parent's frame still holds the tree edge that led to current, so that
					// edge goes to OnEdgeRetreated and the parent resumes after it.
					Edge treeEdge = stack.PeekEdge();
					this.OnEdgeRetreated(treeEdge, current);
					current = stack.PeekNode();
					this.edgeState[0] = stack.PeekState();
					Edge following = this.NextEdge(current, treeEdge, this.edgeState);
					stack.UpdateEdge(following, this.edgeState[0]);
				}
			}
		}

		protected virtual void OnNodeEntered(Vertex node, int number)
		{
		}

		protected virtual void OnNodeExited(Vertex node, int number, int completion)
		{
		}

		protected virtual void OnEdgeTraversed(Edge edge, Vertex node, bool isTreeEdge)
		{
		}

		protected virtual void OnEdgeRetreated(Edge edge, Vertex node)
		{
		}

		protected virtual void OnRootNode(Vertex node)
		{
		}

		static DepthFirstVisitor()
		{
			DepthFirstVisitor.Unmarked = null;
			DepthFirstVisitor.Entered = new object();
			DepthFirstVisitor.Exited = new object();
		}

		private IMutablePropertyStore visitedEdges;

		private int dfsNumber;

		private int completionNumber;

		private bool lookFurther;

		private bool directed;

		protected IMutableStore nodeStates;

		protected static readonly object Unmarked;

		protected static readonly object Entered;

		protected static readonly object Exited;

		private readonly sbyte[] edgeState;

		internal sealed class TraversalStack
		{
			internal TraversalStack(int capacity)
			{
				this.numbers = new int[capacity];
				this.edges = new Edge[capacity];
				this.states = new sbyte[capacity];
				this.nodes = new Vertex[capacity];
			}

			internal bool IsEmpty()
			{
				return this.top < 0;
			}

			internal void Pop()
			{
				this.top--;
			}

			internal Vertex PeekNode()
			{
				return this.nodes[this.top];
			}

			internal Edge PeekEdge()
			{
				return this.edges[this.top];
			}

			internal sbyte PeekState()
			{
				return this.states[this.top];
			}

			internal int PeekNumber()
			{
				return this.numbers[this.top];
			}

			/// <summary>
			/// When top reaches the array length, all four arrays grow to (top + 1) * 2; a full
			/// stack of 60 becomes 122.
			/// </summary>
			internal int Push(Vertex node, Edge edge, sbyte state, int number)
			{
				this.top++;
				if (this.top == this.nodes.Length)
				{
					int size = (this.top + 1) * 2;
					Vertex[] newNodes = new Vertex[size];
					Array.Copy(this.nodes, 0, newNodes, 0, this.nodes.Length);
					this.nodes = newNodes;
					Edge[] newEdges = new Edge[size];
					Array.Copy(this.edges, 0, newEdges, 0, this.edges.Length);
					this.edges = newEdges;
					int[] newNumbers = new int[size];
					Array.Copy(this.numbers, 0, newNumbers, 0, this.numbers.Length);
					this.numbers = newNumbers;
					sbyte[] newStates = new sbyte[size];
					Array.Copy(this.states, 0, newStates, 0, this.states.Length);
					this.states = newStates;
				}
				this.nodes[this.top] = node;
				this.edges[this.top] = edge;
				this.states[this.top] = state;
				return this.numbers[this.top] = number;
			}

			internal void UpdateEdge(Edge edge, sbyte state)
			{
				this.edges[this.top] = edge;
				this.states[this.top] = state;
			}

			internal sbyte[] states;

			internal Edge[] edges;

			internal int[] numbers;

			internal Vertex[] nodes;

			/// <summary>
			/// -1 marks an empty stack.
			/// </summary>
			internal int top = -1;
		}
	}
}
