/*
 * Keeps the current selection as two private collections, one of nodes and one of edges, and keeps
 * each item's IsSelected flag in step with them. Every select or deselect first changes the
 * collection through the Try or batch helpers, which report only items whose membership really
 * changed. The event then carries just those items, and nothing is raised when nothing changed.
 * Events live in a synchronized handler set keyed by static objects, and the public getters hand
 * out copies rather than the live collections.
 */
using System;

namespace App.Graph
{
	using System.Collections;
	
	internal abstract class SelectionBase : ISelectionModel
	{
		/// <summary>
		/// These collections decide membership; IsSelected on an item only mirrors it, and the
		/// single-item methods touch the flag only when membership changed.
		/// </summary>
		private readonly EdgeCollection selectedEdges = new EdgeCollection();

		private readonly NodeCollection selectedNodes = new NodeCollection();

		private readonly ZalriLio.Util.EventHandlerSet handlers = ZalriLio.Util.EventHandlerSet.Synchronized(new ZalriLio.Util.EventHandlerSet());

		protected static readonly object NodesAddedKey = new object();

		protected static readonly object NodesRemovedKey = new object();

		protected static readonly object EdgesAddedKey = new object();

		protected static readonly object EdgesRemovedKey = new object();

		protected static readonly object ClearedKey = new object();

		/// <summary>
		/// The getter copies, so callers can enumerate it while the selection changes. The setter
		/// deselects all current nodes, raising NodesRemoved, and then selects the given ones,
		/// raising NodesAdded; it does not raise Cleared.
		/// </summary>
		public virtual INodeCollection SelectedNodes
		{
			get
			{
				return new NodeCollection(this.selectedNodes);
			}
			set
			{
				this.ClearSelectedNodes();
				this.SelectNodes(value);
			}
		}

		public virtual IEdgeCollection SelectedEdges
		{
			get
			{
				return new EdgeCollection(this.selectedEdges);
			}
			set
			{
				this.ClearSelectedEdges();
				this.SelectEdges(value);
			}
		}

		public virtual IEntityCollection Selection
		{
			get
			{
				// Each collection is copied while holding its own SyncRoot lock, taken one after
				// the other rather than together.
				EntityCollection entities = new EntityCollection();
				lock (this.selectedNodes.SyncRoot)
				{
					entities.AddEntities(this.selectedNodes);
				}
				lock (this.selectedEdges.SyncRoot)
				{
					entities.AddEntities(this.selectedEdges);
				}
				return entities;
			}
			set
			{
				// Clear raises Cleared only if something was selected. Items are then split by
				// type: anything that isn't an INode goes to the edge list, where the cast to
				// IEdge in AddEdges throws InvalidCastException for other types.
				this.Clear();
				IList nodes = new ArrayList(value.Count);
				IList edges = new ArrayList(value.Count);
				foreach (IGraphItem item in value)
				{
					if (item is INode)
					{
						nodes.Add(item);
					}
					else
					{
						edges.Add(item);
					}
				}
				if (nodes.Count > 0)
				{
					this.SelectNodes(nodes);
				}
				if (edges.Count > 0)
				{
					this.SelectEdges(edges);
				}
			}
		}

		public virtual int SelectedNodeCount
		{
			get
			{
				return this.selectedNodes.Count;
			}
		}

		public virtual int SelectedEdgeCount
		{
			get
			{
				return this.selectedEdges.Count;
			}
		}

		public virtual int SelectedEntityCount
		{
			get
			{
				return this.SelectedNodeCount + this.SelectedEdgeCount;
			}
		}

		public virtual bool HasSelection
		{
			get
			{
				return this.SelectedEntityCount > 0;
			}
		}

		public bool HasVisibleSelection
		{
			get
			{
				// Walks a snapshot taken from Selection and stops at the first visible item; the
				// finally block disposes the enumerator when it supports IDisposable, even on the
				// early return.
				IEnumerator enumerator = this.Selection.GetEnumerator();
				bool result;
				try
				{
					while (enumerator.MoveNext())
					{
						IGraphItem entity = (IGraphItem)enumerator.Current;
						if (entity.IsVisible)
						{
							result = true;
							return result;
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				result = false;
				return result;
			}
		}

		public event EntityCollectionChangedHandler NodesAdded
		{
			add
			{
				this.handlers.AddHandler(SelectionBase.NodesAddedKey, value);
			}
			remove
			{
				this.handlers.RemoveHandler(SelectionBase.NodesAddedKey, value);
			}
		}

		public event EntityCollectionChangedHandler EdgesAdded
		{
			add
			{
				this.handlers.AddHandler(SelectionBase.EdgesAddedKey, value);
			}
			remove
			{
				this.handlers.RemoveHandler(SelectionBase.EdgesAddedKey, value);
			}
		}

		public event EntityCollectionChangedHandler NodesRemoved
		{
			add
			{
				this.handlers.AddHandler(SelectionBase.NodesRemovedKey, value);
			}
			remove
			{
				this.handlers.RemoveHandler(SelectionBase.NodesRemovedKey, value);
			}
		}

		public event EntityCollectionChangedHandler EdgesRemoved
		{
			add
			{
				this.handlers.AddHandler(SelectionBase.EdgesRemovedKey, value);
			}
			remove
			{
				this.handlers.RemoveHandler(SelectionBase.EdgesRemovedKey, value);
			}
		}

		public event EventHandler Cleared
		{
			add
			{
				this.handlers.AddHandler(SelectionBase.ClearedKey, value);
			}
			remove
			{
				this.handlers.RemoveHandler(SelectionBase.ClearedKey, value);
			}
		}

		public virtual void SelectNode(INode node)
		{
			// TryAddNode returns false for a node that is already selected, so a repeat call
			// neither touches the flag nor raises NodesAdded.
			if (this.TryAddNode(node))
			{
				if (!node.IsSelected)
				{
					node.IsSelected = true;
				}
				this.OnNodesAdded(node);
			}
		}

		public virtual void SelectEdge(IEdge edge)
		{
			if (this.TryAddEdge(edge))
			{
				if (!edge.IsSelected)
				{
					edge.IsSelected = true;
				}
				this.OnEdgesAdded(edge);
			}
		}

		public virtual void SelectNodes(ICollection nodes)
		{
			// Only nodes actually added are returned and reported in the event; if none were new,
			// nothing is raised.
			ICollection collection = this.AddNodes(nodes);
			if (collection.Count > 0)
			{
				foreach (INode current in nodes)
				{
					if (!current.IsSelected)
					{
						current.IsSelected = true;
					}
				}
				this.OnNodesAdded(collection);
			}
		}

		public virtual void SelectEdges(ICollection edges)
		{
			ICollection collection = this.AddEdges(edges);
			if (collection.Count > 0)
			{
				foreach (IEdge current in collection)
				{
					if (!current.IsSelected)
					{
						current.IsSelected = true;
					}
				}
				this.OnEdgesAdded(collection);
			}
		}

		public virtual bool IsNodeSelected(INode node)
		{
			return this.selectedNodes.Contains(node);
		}

		public virtual bool IsEdgeSelected(IEdge edge)
		{
			return this.selectedEdges.Contains(edge);
		}

		public virtual bool IsEntitySelected(IGraphItem entity)
		{
			// Anything that isn't an INode is treated as an edge; 'as' yields null for other
			// types, and that null is passed on to IsEdgeSelected.
			INode node = entity as INode;
			if (node != null)
			{
				return this.IsNodeSelected(node);
			}
			return this.IsEdgeSelected(entity as IEdge);
		}

		public virtual void DeselectNode(INode node)
		{
			// Mirror of SelectNode: a node that isn't selected is ignored and no NodesRemoved is
			// raised.
			if (this.TryRemoveNode(node))
			{
				if (node.IsSelected)
				{
					node.IsSelected = false;
				}
				this.OnNodesRemoved(node);
			}
		}

		public virtual void DeselectEdge(IEdge edge)
		{
			if (this.TryRemoveEdge(edge))
			{
				if (edge.IsSelected)
				{
					edge.IsSelected = false;
				}
				this.OnEdgesRemoved(edge);
			}
		}

		public virtual void DeselectNodes(ICollection nodes)
		{
			// RemoveNodes keeps only nodes that were selected, so the flag reset and NodesRemoved
			// cover just those.
			ICollection collection = this.RemoveNodes(nodes);
			if (collection.Count > 0)
			{
				foreach (INode current in collection)
				{
					if (current.IsSelected)
					{
						current.IsSelected = false;
					}
				}
				this.OnNodesRemoved(collection);
			}
		}

		public virtual void DeselectEdges(ICollection edges)
		{
			ICollection collection = this.RemoveEdges(edges);
			if (collection.Count > 0)
			{
				foreach (IEdge current in edges)
				{
					if (current.IsSelected)
					{
						current.IsSelected = false;
					}
				}
				this.OnEdgesRemoved(collection);
			}
		}

		public virtual void Clear()
		{
			// Nothing happens on an empty selection, not even Cleared. Otherwise handlers see
			// NodesRemoved if there were nodes, then EdgesRemoved if there were edges, then
			// Cleared.
			if (this.SelectedEntityCount > 0)
			{
				this.ClearSelectedNodes();
				this.ClearSelectedEdges();
				this.OnCleared();
			}
		}

		public virtual void ClearSelectedNodes()
		{
			if (this.selectedNodes.Count > 0)
			{
				// Deselects from a copy, because RemoveNodes removes from selectedNodes while it
				// enumerates its argument.
				this.DeselectNodes(new ArrayList(this.selectedNodes));
			}
		}

		public virtual void ClearSelectedEdges()
		{
			if (this.selectedEdges.Count > 0)
			{
				this.DeselectEdges(new ArrayList(this.selectedEdges));
			}
		}

		protected virtual void OnNodesAdded(ICollection nodes)
		{
			this.handlers.Fire(SelectionBase.NodesAddedKey, this, new CollectionEventArgs(nodes));
		}

		/// <summary>
		/// Single-item overloads wrap the item in a one-element array so handlers always receive a
		/// collection.
		/// </summary>
		protected virtual void OnNodesAdded(INode node) { this.OnNodesAdded(new INode[]{ node
																		});}

		protected virtual void OnEdgesAdded(ICollection edges)
		{
			this.handlers.Fire(SelectionBase.EdgesAddedKey, this, new CollectionEventArgs(edges));
		}

		protected virtual void OnEdgesAdded(IEdge edge) { this.OnEdgesAdded(new IEdge[]{ edge
																		});}

		protected virtual void OnNodesRemoved(ICollection nodes)
		{
			this.handlers.Fire(SelectionBase.NodesRemovedKey, this, new CollectionEventArgs(nodes));
		}

		protected virtual void OnNodesRemoved(INode node) { this.OnNodesRemoved(new INode[]{ node
																		});}

		protected virtual void OnEdgesRemoved(ICollection edges)
		{
			this.handlers.Fire(SelectionBase.EdgesRemovedKey, this, new CollectionEventArgs(edges));
		}

		protected virtual void OnEdgesRemoved(IEdge edge) { this.OnEdgesRemoved(new IEdge[]{ edge
																		});}

		protected virtual void OnCleared()
		{
			this.handlers.Fire(SelectionBase.ClearedKey, this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Returns true only when the node was absent and has now been added; callers use the
		/// result to decide whether to flag the node and raise an event.
		/// </summary>
		protected virtual bool TryAddNode(INode node)
		{
			if (this.selectedNodes.Contains(node))
			{
				return false;
			}
			this.selectedNodes.AddNode(node);
			return true;
		}

		protected virtual bool TryAddEdge(IEdge edge)
		{
			if (this.selectedEdges.Contains(edge))
			{
				return false;
			}
			this.selectedEdges.AddEdge(edge);
			return true;
		}

		/// <summary>
		/// Returns the newly added nodes in input order. With A already selected and input [A, B,
		/// B], it returns [B]: TryAddNode rejects A, adds the first B, and then finds the second B.
		/// The list's capacity is the input count, an upper bound on the result.
		/// </summary>
		protected virtual ICollection AddNodes(ICollection nodes)
		{
			IList list = new ArrayList(nodes.Count);
			IEnumerator enumerator = nodes.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					INode node = (INode)enumerator.Current;
					if (node == null)
					{
						// A null element stops the loop. Nodes before it stay in selectedNodes,
						// and because the exception escapes SelectNodes before the flag loop and
						// the event, they are neither flagged nor reported.
						throw new NullReferenceException("Please don't do that!");
					}
					if (this.TryAddNode(node))
					{
						list.Add(node);
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return list;
		}

		protected virtual ICollection AddEdges(ICollection edges)
		{
			IList list = new ArrayList(edges.Count);
			IEnumerator enumerator = edges.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					IEdge edge = (IEdge)enumerator.Current;
					if (edge == null)
					{
						// Same as for nodes: edges added before a null one stay selected but are
						// neither flagged nor reported.
						throw new NullReferenceException("Erm, *please* don't do that!");
					}
					if (this.TryAddEdge(edge))
					{
						list.Add(edge);
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return list;
		}

		/// <summary>
		/// Returns true only when the node was present and has now been removed.
		/// </summary>
		protected virtual bool TryRemoveNode(INode node)
		{
			if (!this.selectedNodes.Contains(node))
			{
				return false;
			}
			this.selectedNodes.RemoveNode(node);
			return true;
		}

		protected virtual bool TryRemoveEdge(IEdge edge)
		{
			if (!this.selectedEdges.Contains(edge))
			{
				return false;
			}
			this.selectedEdges.RemoveEdge(edge);
			return true;
		}

		/// <summary>
		/// Returns only the nodes that were selected, in input order; entries that weren't selected
		/// or repeat an earlier one are dropped, so [A, A] with A selected yields [A].
		/// </summary>
		protected virtual ICollection RemoveNodes(ICollection nodes)
		{
			IList list = new ArrayList(nodes.Count);
			IEnumerator enumerator = nodes.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					INode node = (INode)enumerator.Current;
					if (node == null)
					{
						// A null element throws after earlier nodes have already been removed;
						// DeselectNodes then exits before clearing their flags or raising
						// NodesRemoved.
						throw new NullReferenceException("Death! Death! Death!");
					}
					if (this.TryRemoveNode(node))
					{
						list.Add(node);
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return list;
		}

		protected virtual ICollection RemoveEdges(ICollection edges)
		{
			IList list = new ArrayList(edges.Count);
			IEnumerator enumerator = edges.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					IEdge edge = (IEdge)enumerator.Current;
					if (edge == null)
					{
						// Same for edges: removals before the null one stay in effect, with no
						// flag changes and no event.
						throw new NullReferenceException("Must not supply collection containing null values.");
					}
					if (this.TryRemoveEdge(edge))
					{
						list.Add(edge);
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return list;
		}
	}
}
