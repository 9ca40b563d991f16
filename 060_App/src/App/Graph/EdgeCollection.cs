/*
 * Keeps a node's edges in a UniqueObservableList. It raises a CollectionChanged notification for
 * each edge added or removed through AddEdge, AddEdges or RemoveEdge, after the list itself
 * changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using ZalriLio.DependencyViewer.Graph;

namespace App.Graph
{
	internal class EdgeCollection : UniqueObservableList, IEnumerable, IList, ICollection, IObservableCollection, IEdgeCollection
	{
		public EdgeCollection()
		{
		}

		public EdgeCollection(EdgeCollection source) : base(source)
		{
		}

		public bool Contains(IEdge edge)
		{
			return base.Contains(edge);
		}

		public void AddEdge(IEdge edge)
		{
			Add(edge);
			OnCollectionChanged(CollectionChangeAction.Add, edge);
		}

		/// <summary>
		/// Null input throws before anything is added; otherwise one notification per input edge
		/// follows the AddRange.
		/// </summary>
		public void AddEdges(ICollection edges)
		{
			if (edges == null)
			{
				throw new ArgumentNullException("edges");
			}
			AddRange(edges);
			foreach (object obj in edges)
			{
				IEdge edge = (IEdge)obj;
				OnCollectionChanged(CollectionChangeAction.Add, edge);
			}
		}

		public void RemoveEdge(IEdge edge)
		{
			Remove(edge);
			OnCollectionChanged(CollectionChangeAction.Remove, edge);
		}

		/// <summary>
		/// Read-only indexer that holds LockObject while reading.
		/// </summary>
		public IEdge this[int index]
		{
			get
			{
				IEdge result;
				lock (LockObject)
				{
					result = (Items[index] as IEdge);
				}
				return result;
			}
		}
	}
}
