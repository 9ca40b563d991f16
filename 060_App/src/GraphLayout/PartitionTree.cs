using System;

namespace GraphLayout
{
	/// <summary>
	/// Maps the nodes of a graph to the partitions of a tree.
	/// </summary>
	internal class PartitionTree : PartitionFactory
	{
		protected GraphAlgorithms.Graph2 treeGraph;

		protected zaldaNia.yFiles.Util.IMap nodeToPartition;

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public PartitionTree()
		{
			nodeToPartition = new HashMap();
		}

		/// <summary>
		/// Creates a new instance for the given graph.
		/// </summary>
		/// <param name="graph">the graph whose nodes are partitioned</param>
		public PartitionTree(GraphAlgorithms.Graph2 graph) : this()
		{
			SetGraph(graph);
		}

		/// <summary>
		/// Overwrite in subclasses if appropriate. This implementation does nothing.
		/// </summary>
		public virtual void OnInitialize()
		{
		}

		/// <summary>
		/// Creates a partition below the given parent for the given node.
		/// </summary>
		/// <param name="parent">the parent partition</param>
		/// <param name="node">the node represented by the resulting partition</param>
		/// <returns> a partition </returns>
		public virtual DepthTreeNode CreateChildPartition(DepthTreeNode parent, GraphAlgorithms.Vertex node)
		{
			return CreatePartition(parent, null, node);
		}

		/// <summary>
		/// Creates a partition and maps the given node to it.
		/// </summary>
		/// <param name="parent">the parent partition</param>
		/// <param name="items">the items of the partition</param>
		/// <param name="node">the node represented by the resulting partition</param>
		/// <returns> a partition </returns>
		public virtual DepthTreeNode CreatePartition(DepthTreeNode parent, GraphAlgorithms.ObjectLinkedList items, GraphAlgorithms.Vertex node)
		{
			DepthTreeNode result = new DepthTreeNode(parent, items, node);
			if (node != null)
			{
				MapNode(node, result);
			}
			return result;
		}

		/// <summary>
		/// Forgets the current partition.
		/// </summary>
		public virtual void ResetRoot()
		{
			this.currentPartition = null;
		}

		/// <summary>
		/// Overwrite in subclasses if appropriate. This implementation does nothing.
		/// </summary>
		public virtual void OnReset()
		{
		}

		/// <summary>
		/// Sets the graph to use for this instance.
		/// </summary>
		/// <param name="graph"> the new graph </param>
        public virtual void SetGraph(GraphAlgorithms.Graph2 graph)
		{
			this.treeGraph = graph;
		}

		/// <summary>
		/// Sets the root partition, creating an empty one when none is given.
		/// </summary>
		/// <param name="partition">the new root partition</param>
        public virtual void SetRootPartition(DepthTreeNode partition)
		{
			if (partition == null)
			{
				// A null argument gives an empty root with no items and no node.
				this.currentPartition = CreatePartition(null, null, null);
			}
			else
			{
				currentPartition = partition;
			}
		}

		/// <summary>
		/// Maps the given node to the given partition.
		/// </summary>
		/// <param name="node">the node</param>
		/// <param name="partition">the partition of the node</param>
		public virtual void MapNode(GraphAlgorithms.Vertex node, DepthTreeNode partition)
		{
			// A node mapped again replaces its earlier partition.
			this.nodeToPartition.Put(node, partition);
		}

		/// <summary>
		/// Returns the partition of the given node.
		/// </summary>
		/// <param name="node">the node to get the partition for</param>
		/// <returns> the partition </returns>
		public virtual DepthTreeNode GetPartition(GraphAlgorithms.Vertex node)
		{
			return (DepthTreeNode)nodeToPartition.Get(node);
		}

		/// <summary>
		/// Returns the node of the given partition.
		/// </summary>
		/// <param name="partition">the partition to get the node for</param>
		/// <returns> the node </returns>
		public virtual GraphAlgorithms.Vertex GetNode(DepthTreeNode partition)
		{
			return partition.Node;
		}

		public override System.String ToString()
		{
			return TreeNodeUtils.FormatGraph(this);
		}

		/// <summary>
		/// Removes the mappings of nodes that no longer belong to a graph.
		/// </summary>
		public virtual void RemoveDeadNodes()
		{
			Collections.IObjectIterator iter = nodeToPartition.GetKeys().GetIterator();
			while (iter.HasNext)
			{
				GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)iter.Next();
				// A node whose Graph is null has been removed from its graph; its mapping is
				// removed through the iterator so the iteration stays valid.
				if (node.Graph == null)
				{
					iter.Remove();
				}
			}
		}
	}
}
