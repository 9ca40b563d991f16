/*
 * Observable list of graph items (nodes and edges) that raises one change notification per item
 * added or removed. The add and remove methods reject null, update the underlying list first and
 * then notify, and the indexer reads under the base class's lock.
 */
using System;
using System.Collections;
using System.ComponentModel;
using ZalriLio.DependencyViewer.Graph;

namespace App.Graph
{
	internal class EntityCollection : UniqueObservableList, IEnumerable, IList, ICollection, IObservableCollection, IEntityCollection
	{
		public EntityCollection()
		{
		}

		/// <summary>
		/// Starts with the contents of another collection through the base constructor.
		/// </summary>
		public EntityCollection(EntityCollection source) : base(source)
		{
		}

		public void AddEntity(IGraphItem entity)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}
			Add(entity);
			// Raised only after the list has been updated, so handlers already see the item in the
			// collection.
			OnCollectionChanged(CollectionChangeAction.Add, entity);
		}

		public void RemoveEntity(IGraphItem entity)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}
			Remove(entity);
			OnCollectionChanged(CollectionChangeAction.Remove, entity);
		}

		public void AddEntities(ICollection entities)
		{
			if (entities == null)
			{
				throw new ArgumentNullException("entities");
			}
			// The whole batch is inserted before any notification fires; each handler then sees
			// every item of the batch already present.
			AddRange(entities);
			foreach (object obj in entities)
			{
				// Throws InvalidCastException for an element that is not an IGraphItem, but only
				// after the range has already been added.
				IGraphItem entity = (IGraphItem)obj;
				OnCollectionChanged(CollectionChangeAction.Add, entity);
			}
		}

		public IGraphItem this[int index]
		{
			get
			{
				IGraphItem result;
				lock (LockObject)
				{
					// Yields null rather than throwing when the stored item is not an IGraphItem.
					result = (Items[index] as IGraphItem);
				}
				return result;
			}
		}
	}
}
