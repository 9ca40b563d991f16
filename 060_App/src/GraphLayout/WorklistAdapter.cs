/*
 * Wraps a NodeList as a worklist: Insert and Remove both append the node and ignore the key, and
 * GetNode pops a node or gives null when the list is empty.
 */
using GraphAlgorithms;

namespace GraphLayout
{
	internal class WorklistAdapter : ICursor
	{
		private NodeList nodes;

		public virtual Vertex GetNode()
		{
			return nodes.Empty ? null : nodes.PopNode();
		}

		public virtual void Insert(Vertex node, int key)
		{
			nodes.Add(node);
		}

		public virtual void Remove(Vertex node, int key)
		{
			nodes.Add(node);
		}

		public virtual bool HasNext()
		{
			return nodes.Empty;
		}

		public virtual void Reset()
		{
			nodes.Clear();
		}

		public WorklistAdapter()
		{
			nodes = new NodeList();
		}
	}
}
