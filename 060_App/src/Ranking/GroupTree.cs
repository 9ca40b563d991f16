namespace Ranking
{
	using System;
	using System.Collections;
	using GraphAlgorithms;

	/// <summary>
	/// The grouping hierarchy of a graph, read from its DataKeys providers: each node's id
	/// (NodeIdDpKey), the id of its parent group (ParentNodeIdDpKey) and whether it is a group node
	/// (GroupDpKey). Nodes without a parent hang under Root, a node that is not in the graph.
	/// Written from its callers (the class was in no file).
	/// </summary>
	internal class GroupTree : IDisposable
	{
		private readonly Vertex root;

		private Hashtable parents = new Hashtable();

		private Hashtable children = new Hashtable();

		private readonly ITypedAccessor groupFlags;

		public GroupTree(Graph2 graph)
		{
			root = new Vertex(null, 0);
			ITypedAccessor nodeIds = graph.GetDataProvider(DataKeys.NodeIdDpKey);
			ITypedAccessor parentIds = graph.GetDataProvider(DataKeys.ParentNodeIdDpKey);
			groupFlags = graph.GetDataProvider(DataKeys.GroupDpKey);
			Hashtable nodesById = new Hashtable();
			if (nodeIds != null)
			{
				for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					object id = nodeIds.GetValue(cursor.Node);
					if (id != null)
					{
						nodesById[id] = cursor.Node;
					}
				}
			}
			children[root] = new NodeList();
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				object parentId = parentIds == null ? null : parentIds.GetValue(node);
				Vertex parent = parentId == null ? null : (Vertex)nodesById[parentId];
				if (parent == null || parent == node)
				{
					parent = root;
				}
				parents[node] = parent;
				NodeList list = (NodeList)children[parent];
				if (list == null)
				{
					children[parent] = list = new NodeList();
				}
				list.Add(node);
			}
		}

		/// <summary>
		/// True when the graph carries the three grouping providers.
		/// </summary>
		public static bool IsGrouped(Graph2 graph)
		{
			return graph.GetDataProvider(DataKeys.NodeIdDpKey) != null
				&& graph.GetDataProvider(DataKeys.ParentNodeIdDpKey) != null
				&& graph.GetDataProvider(DataKeys.GroupDpKey) != null;
		}

		public static bool IsFlat(Graph2 graph)
		{
			return !IsGrouped(graph);
		}

		public virtual Vertex Root
		{
			get { return root; }
		}

		/// <summary>
		/// The group that holds the node: Root for a top-level node, null for Root itself.
		/// </summary>
		public virtual Vertex GetParent(Vertex node)
		{
			return (Vertex)parents[node];
		}

		/// <summary>
		/// The node's direct children, as a new list (empty for a node that holds none).
		/// </summary>
		public virtual NodeList GetChildren(Vertex node)
		{
			NodeList list = (NodeList)children[node];
			return list == null ? new NodeList() : new NodeList(list);
		}

		/// <summary>
		/// All nodes below the node, level by level.
		/// </summary>
		public virtual NodeList GetDescendants(Vertex node)
		{
			NodeList result = new NodeList();
			Queue pending = new Queue();
			pending.Enqueue(node);
			while (pending.Count > 0)
			{
				NodeList list = (NodeList)children[pending.Dequeue()];
				if (list == null)
				{
					continue;
				}
				for (INodeCursor cursor = list.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					result.Add(cursor.Node);
					pending.Enqueue(cursor.Node);
				}
			}
			return result;
		}

		/// <summary>
		/// Root is a group; a node of the graph is one when its GroupDpKey value is true.
		/// </summary>
		public virtual bool IsGroupNode(Vertex node)
		{
			if (node == root)
			{
				return true;
			}
			return groupFlags != null && groupFlags.GetBoolValue(node);
		}

		/// <summary>
		/// True when both ends of the edge lie directly in the same group.
		/// </summary>
		public virtual bool IsGroupEdge(Edge edge)
		{
			return GetParent(edge.Source) == GetParent(edge.Target);
		}

		/// <summary>
		/// The child of the group that holds the node (the node itself when it is a child of the group),
		/// or null when the node is not inside the group.
		/// </summary>
		public virtual Vertex GetRepresentative(Vertex node, Vertex group)
		{
			for (Vertex current = node; current != null; current = GetParent(current))
			{
				if (GetParent(current) == group)
				{
					return current;
				}
			}
			return null;
		}

		/// <summary>
		/// The edges that leave the group: their source is the group or inside it, their target is not.
		/// </summary>
		public virtual EdgeList2 GetEdgesGoingOut(Vertex group)
		{
			return GetCrossingEdges(group, true);
		}

		/// <summary>
		/// The edges that enter the group: their target is the group or inside it, their source is not.
		/// </summary>
		public virtual EdgeList2 GetEdgesGoingIn(Vertex group)
		{
			return GetCrossingEdges(group, false);
		}

		private EdgeList2 GetCrossingEdges(Vertex group, bool outgoing)
		{
			EdgeList2 result = new EdgeList2();
			NodeList inside = GetDescendants(group);
			inside.Add(group);
			Hashtable members = new Hashtable();
			for (INodeCursor cursor = inside.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				members[cursor.Node] = cursor.Node;
			}
			for (INodeCursor cursor = inside.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				foreach (Edge edge in outgoing ? cursor.Node.OutEdges : cursor.Node.InEdges)
				{
					if (!members.ContainsKey(outgoing ? edge.Target : edge.Source))
					{
						result.Add(edge);
					}
				}
			}
			return result;
		}

		public virtual void Dispose()
		{
			parents = new Hashtable();
			children = new Hashtable();
		}
	}
}
