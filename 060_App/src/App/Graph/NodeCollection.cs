/*
 * Observable list of graph nodes that raises one change notification per node added or removed,
 * with a typed Contains and indexer. Unlike the entity collection, the single-node add and remove
 * do not check for null.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace App.Graph
{
	internal class NodeCollection : UniqueObservableList, IEnumerable, IList, ICollection, IObservableCollection, INodeCollection
	{
		public NodeCollection()
		{
		}

		public NodeCollection(NodeCollection source) : base(source)
		{
		}

		public bool Contains(INode node)
		{
			return base.Contains(node);
		}

		public void AddNode(INode node)
		{
			// Notifies after the list update, so handlers already see the node in the collection.
			Add(node);
			OnCollectionChanged(CollectionChangeAction.Add, node);
		}

		public void AddNodes(ICollection nodes)
		{
			if (nodes == null)
			{
				throw new ArgumentNullException("nodes");
			}
			// The batch is inserted before any notification; a non-INode element then throws
			// InvalidCastException after the range is already stored.
			AddRange(nodes);
			foreach (object obj in nodes)
			{
				INode node = (INode)obj;
				OnCollectionChanged(CollectionChangeAction.Add, node);
			}
		}

		public void RemoveNode(INode node)
		{
			Remove(node);
			OnCollectionChanged(CollectionChangeAction.Remove, node);
		}

		public INode this[int index]
		{
			get
			{
				INode result;
				lock (LockObject)
				{
					// Read under the base lock; yields null when the stored item is not an INode.
					result = (Items[index] as INode);
				}
				return result;
			}
		}
	}
}
