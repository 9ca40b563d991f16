namespace Algorithms
{
	#region Using directives

	using System;
	using System.Collections;
	using GraphLayout;
	using GraphAlgorithms;
	#endregion

	/// <summary>
	/// Default implementation for priority based queues.
	/// </summary>
	/// <remarks>
	/// <see cref="NodePriorityQueue.Min"/> returns an object with minimum priority or that
	/// which is the smallest of multiple entities with minimum priority according to 
	/// <code>comparer</code>
	/// </remarks>
	internal class NodePriorityQueue : IIntPriorityQueue
	{
		/// <summary>
		/// Holds each node's priority. The AVL set's comparer reads it on every comparison.
		/// </summary>
		private IMutableStore valueMap;
		/// <summary>
		/// Decides whether Dispose hands valueMap back to the graph. It is false when the map came
		/// from the caller.
		/// </summary>
		private bool ownsMap;
		private Graph2 graph;
		private AvlSet sortedSet;

		#region Constructors

		/// <summary>
		/// Construct a new instance using the given graph as node authority.
		/// </summary>
		/// <remarks> 
		/// Creates a new node map of the graph to store the priorities.
		/// </remarks>
		public NodePriorityQueue(Graph2 _graph)
		{
			valueMap = null;
			sortedSet = null;
			this.graph = _graph;
			// This map came from the graph, so Dispose returns it through RegisterNodeMap.
			valueMap = graph.CreateNodeMap(); // save map
			SetValueMap(valueMap);
			ownsMap = true; //map is owned
		}
		
		/// <summary>
		/// Construct a new instance using the given graph as node authority and the given 
		/// Map as initial priority map.
		/// </summary>
		/// <remarks> 
		/// Each node of the graph is added with the priority taken from the given map.
		/// </remarks>
		public NodePriorityQueue(Graph2 _graph, ITypedAccessor _initValues)
		{
			valueMap = null;
			sortedSet = null;
			this.graph = _graph;
			valueMap = graph.CreateNodeMap(); //save map
			SetValueMap(valueMap);
			for (INodeCursor _nc = _graph.GetNodeCursor(); _nc.IsValid; _nc.Advance())
			{
				// Every node of the graph is enqueued. _initValues must give an int for each of
				// them.
				Add(_nc.Node, _initValues.GetIntValue(_nc.Node));
			}
			// Set after the fill loop. Ownership does not affect Add, so the order is harmless.
			ownsMap = true; //map is owned
		}

		/// <summary>
		/// Construct a new instance using the given priority map for priority values.
		/// </summary>
		/// <remarks> 
		/// Sets the value map used to store priorities. This map must provide a valid
		/// default priority.
		/// Constructing a priority queue this way doesn't use up any additional memory.
		/// </remarks> 
		public NodePriorityQueue(IMutableStore _valueMap)
		{
			valueMap = null;
			sortedSet = null;
			SetValueMap(_valueMap);
			// There is no graph here. Dispose reaches graph only when ownsMap is true, and it is
			// false in this case.
			this.graph = null;
			ownsMap = false;
		}

		/// <summary>
		/// Sets the priority map for this queue.
		/// </summary>
		/// <remarks>
		///  Use of a backing collection allows sorting based on priorities
		///  and speeds up queries for the entry with lowest priority among
		///  some nodesets.
		/// </remarks>
		/// <param name="_valueMap"> A map of priorities for all nodes</param>
		private void SetValueMap(IMutableStore _valueMap)
		{
			this.valueMap = _valueMap; 
			// The set orders nodes by reading valueMap, so a node's priority must not change while
			// the node is in the set.
			this.sortedSet = new AvlSet(new NodePriorityQueue.ValueComparer(_valueMap));	
		}
		#endregion

		#region Methods

		/// <summary>
		/// Gets whether the queue is empty.
		/// </summary>
		public virtual bool Empty
		{
			get {return sortedSet.IsEmpty();}
		}

		/// <summary>
		/// Tests wether the node is in the queue.
		/// </summary>
		/// <param name="node"> Node to test wether it is containted</param>
		/// <returns> <code>true</code> if the node is stored in the queue</returns>
		public virtual bool Contains(Vertex node)
		{
			return sortedSet.Contains(node);
		}

		/// <summary>
		/// Adds the <code>node</code> with the given priority.
		/// </summary>
		/// <param name="node"> An entry to store in the queue</param>
		/// <param name="priority"> Priority for the entry.</param>
		public virtual void Add(Vertex node, int priority)
		{
			// The priority must be stored before insertion, because the set's comparer reads it
			// while placing the node.
			valueMap.SetInt(node, priority);
			sortedSet.Add(node);
		}

		/// <summary>
		/// Removes the given node from the queue if existent.
		/// </summary>
		/// <param name="node"> The entry to be removed</param>
		public virtual void Remove(Vertex node)
		{
			// The node's priority stays in valueMap, so GetPriority still answers for it after
			// removal.
			sortedSet.Remove(node);
		}

		/// <summary>
		/// Returns an object with minimum priority or that
		/// which is the smallest of multiple entities with minimum priority according to 
		/// <code>comparer</code>.
		/// </summary>
		/// <remarks> 
		/// If there is more than one element with lowest priority the <code>Comparator</code>
		/// <code>comparer</code> is used to determine wich one to return. By default
		/// the node with the lower index is picked.
		/// The default priority is never queried.
		/// </remarks> 
		public virtual Vertex Min
		{
			get {return (Vertex) sortedSet.Minimum();}
		}

		/// <summary>
		/// Removes and returns an object with minimum priority or multiple entities 
		/// with minimum priority according to <code>comparer</code>.
		/// </summary>
		/// <remarks> 
		/// If there is more than one element with lowest priority the <code>Comparator</code>
		/// <code>comparer</code> is used to determine wich one to return. By default
		/// the node with the lower index is picked.
		/// The default priority is never queried.
		/// </remarks> 
		public virtual Vertex RemoveMin()
		{
			// Min and Remove use the same ordering, so the node removed here is the one just
			// returned.
			Vertex _min = Min;
			this.Remove(_min);
			return _min;
		}

		/// <summary>
		/// Adapts a node or updates its priority value.
		/// </summary>
		public virtual void Update(Vertex node, int priority)
		{
			//may force reordering of the affected priority class
			//which may require scanning the object space
			sortedSet.Remove(node);
			// The node is taken out before its priority changes and put back afterward. Changing
			// the priority while it is in the set would leave it in the wrong place in the tree.
			valueMap.SetInt(node, priority);
			sortedSet.Add(node);
		}

		/// <summary>
		/// Removes all entries from the queue.
		/// </summary>
		public virtual void Clear()
		{
			sortedSet.Clear();
		}

		/// <summary>
		/// Returns the priority value for the given object.
		/// </summary>
		public virtual int GetPriority(Vertex node)
		{
			return valueMap.GetIntValue(node);
		}

		/// <summary>
		/// Dipose queue and all internal data structures.
		/// </summary>
		/// <remarks>
		/// Does not dispose the Map when this instance uses foreign priority map.
		/// </remarks>
		public virtual void Dispose()
		{
			sortedSet.Clear();
			if (ownsMap)
			{
				// Only the map created by this instance is returned to the graph. A caller's map
				// is left untouched.
				graph.RegisterNodeMap(valueMap);
			}
		}

		#endregion

		#region Comparer
		private sealed class ValueComparer : IComparer
		{
			private readonly IMutableStore valueMap;

			public ValueComparer(IMutableStore valueMap)
			{
				this.valueMap = valueMap;
			}

			int IComparer.Compare(object x, object y)
			{
				Vertex first = (Vertex) x;
				Vertex second = (Vertex) y;

				int _a = valueMap.GetIntValue(first);
				int _b = valueMap.GetIntValue(second);

				//sorting according to priority and then to index of node
				//as a choice among the elements with same lowest priority 
				if (_a == _b)
				{
					// The tie-break on Index keeps distinct nodes from ever comparing equal, so
					// the set can hold several nodes with the same priority. Example: priorities 3
					// and 3 with indices 5 and 2 give a positive result, and node 2 comes first.
					return first.Index - second.Index;
				}
				else if (_a < _b)
				{
					return -1;
				}
				return 1;
			}
		}
		#endregion
	}
}
