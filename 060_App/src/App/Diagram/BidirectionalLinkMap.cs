/*
 * Keeps a two-way link between dependency items and the graph views that show them, plus a second
 * index from DatabaseObjectId keys to views for items that are also IDependencyObject. One item
 * may have many views, but each view maps back to a single item and key. AddLink and RemoveLink
 * are the only methods that change the four collections, and they keep them in step. RemoveView
 * and RemoveItem look up the missing half of the link and then go through RemoveLink.
 */
using System;
using System.Collections;
using App.Dependencies;
using App.Graph;
using Dependencies;

namespace App.Diagram
{
	internal class BidirectionalLinkMap
	{
		/// <summary>
		/// Item to all of its views; the forward side of itemsByView.
		/// </summary>
		private readonly MultiValueMap viewsByItem = new MultiValueMap();

		/// <summary>
		/// View to its single item; Hashtable.Add at AddLink throws if the same view is linked
		/// twice.
		/// </summary>
		private readonly IDictionary itemsByView = new Hashtable();

		/// <summary>
		/// Key to views, filled only for items that are IDependencyObject, so it can hold fewer
		/// entries than viewsByItem.
		/// </summary>
		private readonly MultiValueMap viewsByKey = new MultiValueMap();

		/// <summary>
		/// View to the key it was indexed under, kept alongside viewsByKey for the same subset of
		/// links.
		/// </summary>
		private readonly IDictionary keysByView = new Hashtable();

		internal BidirectionalLinkMap()
		{
		}

		public void AddLink(IHasDependencyId item, IGraphItem view)
		{
			if (item == null || view == null)
			{
				return;
			}
			this.viewsByItem.Add(item, view);
			this.itemsByView.Add(view, item);
			IDependencyObject dependencyObject = item as IDependencyObject;
			if (dependencyObject != null)
			{
				// The key is built from the item, so every view of the same database object lands
				// under one entry.
				DatabaseObjectId key = DatabaseObjectId.FromDatabaseObject(dependencyObject);
				this.viewsByKey.Add(key, view);
				// The indexer overwrites instead of throwing; the duplicate check has already
				// happened at itemsByView.Add above.
				this.keysByView[view] = key;
			}
		}

		public void RemoveLink(IHasDependencyId item, IGraphItem view)
		{
			if (item == null || view == null)
			{
				return;
			}
			this.viewsByItem.Remove(item, view);
			this.itemsByView.Remove(view);
			IDependencyObject dependencyObject = item as IDependencyObject;
			if (dependencyObject != null)
			{
				// The key is rebuilt from the item rather than read from keysByView, so the same
				// item must be passed here as was passed to AddLink.
				DatabaseObjectId key = DatabaseObjectId.FromDatabaseObject(dependencyObject);
				this.viewsByKey.Remove(key, view);
				this.keysByView.Remove(view);
			}
		}

		public void RemoveView(IGraphItem view)
		{
			if (view != null)
			{
				// For an unlinked view the Hashtable indexer yields null, so RemoveLink returns
				// early and nothing changes.
				this.RemoveLink((IHasDependencyId)this.itemsByView[view], view);
			}
		}

		public void RemoveItem(IHasDependencyId item)
		{
			if (item == null)
			{
				return;
			}
			foreach (IGraphItem view in this.viewsByItem.GetValues(item))
			{
				this.RemoveLink(item, view);
			}
		}

		public IGraphItem[] GetViewsForItem(IHasDependencyId item)
		{
			if (item == null)
			{
				return null;
			}
			// The values are copied into a fresh array, so callers get a snapshot that later
			// AddLink or RemoveLink calls do not alter.
			IList mLists = this.viewsByItem.GetValues(item);
			IGraphItem[] array = new IGraphItem[mLists.Count];
			mLists.CopyTo(array, 0);
			return array;
		}

		public IGraphItem[] GetViewsForKey(DatabaseObjectId key)
		{
			// Unlike GetViewsForItem, there is no null guard here, and the result is likewise a
			// copied array.
			IList mLists = this.viewsByKey.GetValues(key);
			IGraphItem[] views = new IGraphItem[mLists.Count];
			mLists.CopyTo(views, 0);
			return views;
		}

		public IHasDependencyId GetItemForView(IGraphItem view)
		{
			if (view == null)
			{
				return null;
			}
			return this.itemsByView[view] as IHasDependencyId;
		}

		public bool ContainsItem(IHasDependencyId item)
		{
			if (item == null)
			{
				return false;
			}
			return this.viewsByItem.Contains(item);
		}

		public bool ContainsView(IGraphItem view)
		{
			if (view == null)
			{
				return false;
			}
			return this.itemsByView.Contains(view);
		}

		public bool ContainsKey(DatabaseObjectId key)
		{
			return this.viewsByKey.Contains(key);
		}
	}
}
