/*
 * Wraps a BindingList so that WinForms binding can sit on a list that other threads change. Every
 * read, write, sort, search and add-new call is passed straight to the wrapped list, so the proxy
 * holds no items of its own. Only the ListChanged event is handled differently: the upstream event
 * is caught on whatever thread raised it and raised again from the proxy on the thread of the
 * given ISynchronizeInvoke. Nothing else here is marshalled, so the proxy only moves notifications
 * onto that thread and does not lock the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	/// <summary>
	/// The list interfaces are implemented together so binding code finds change notification,
	/// add-new cancelling and item-change support on the proxy just as on a plain BindingList.
	/// </summary>
	class BindingListProxy<T> : IList<T>, IBindingList, ICancelAddNew, IRaiseItemChangedEvents
	{
		/// <summary>
		/// The list every member forwards to; changes made through the proxy or directly on this
		/// list both come back through its ListChanged event.
		/// </summary>
		private readonly BindingList<T> m_Upstream;
		/// <summary>
		/// Usually a UI control; its InvokeRequired tells whether a notification has to be queued
		/// onto its thread.
		/// </summary>
		private readonly ISynchronizeInvoke m_Invoker;

		internal BindingListProxy(BindingList<T> upstream, ISynchronizeInvoke invoker)
		{
			m_Upstream = upstream;
			m_Invoker = invoker;
			// Subscribing here is what feeds the proxy's own ListChanged event; without it, bound
			// controls would never hear of changes.
			m_Upstream.ListChanged += OnUpstreamListChangedOnSomeThread;
		}

		private void OnUpstreamListChangedOnSomeThread(object sender, ListChangedEventArgs e)
		{
			// When queued, BeginInvoke returns at once, so a handler may read the list after later
			// changes have already been made to it. On the invoker's own thread the event is
			// raised straight away.
			if (m_Invoker.InvokeRequired)
				m_Invoker.BeginInvoke((Action) (() => OnUpstreamListChangedOnUiThread(sender, e)), Array.Empty<object>());
			else
				OnUpstreamListChangedOnUiThread(sender, e);
		}

		#region IList<T> Members

		/// <summary>
		/// Passes on the upstream list as sender rather than the proxy, together with the same
		/// event args.
		/// </summary>
		private void OnUpstreamListChangedOnUiThread(object sender, ListChangedEventArgs e)
		{
			if (ListChanged != null)
				ListChanged(sender, e);
		}

		public int IndexOf(T item)
		{
			return m_Upstream.IndexOf(item);
		}

		public void Insert(int index, T item)
		{
			m_Upstream.Insert(index, item);
		}

		/// <summary>
		/// RemoveAt, Clear and Count appear in both IList&lt;T&gt; and IList with the same
		/// signature, so each is written twice as explicit members, both forwarding to the wrapped
		/// list.
		/// </summary>
		void IList<T>.RemoveAt(int index)
		{
			m_Upstream.RemoveAt(index);
		}

		public T this[int index]
		{
			get => m_Upstream[index];
			set => m_Upstream[index] = value;
		}

		public void Add(T item)
		{
			m_Upstream.Add(item);
		}

		void ICollection<T>.Clear()
		{
			m_Upstream.Clear();
		}

		public bool Contains(T item)
		{
			return m_Upstream.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			m_Upstream.CopyTo(array, arrayIndex);
		}

		int ICollection<T>.Count => m_Upstream.Count;

		/// <summary>
		/// Read through the ICollection&lt;T&gt; view because BindingList exposes this flag only
		/// through its interfaces.
		/// </summary>
		bool ICollection<T>.IsReadOnly => ((ICollection<T>) m_Upstream).IsReadOnly;

		public bool Remove(T item)
		{
			return m_Upstream.Remove(item);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return m_Upstream.GetEnumerator();
		}

		#endregion

		#region IList Members

		/// <summary>
		/// The non-generic IList overloads cast to IList so that the wrapped list's own type checks
		/// on object values apply.
		/// </summary>
		public int Add(object value)
		{
			return ((IList) m_Upstream).Add(value);
		}

		public bool Contains(object value)
		{
			return ((IList) m_Upstream).Contains(value);
		}

		void IList.Clear()
		{
			m_Upstream.Clear();
		}

		public int IndexOf(object value)
		{
			return ((IList) m_Upstream).IndexOf(value);
		}

		public void Insert(int index, object value)
		{
			((IList) m_Upstream).Insert(index, value);
		}

		public void Remove(object value)
		{
			((IList) m_Upstream).Remove(value);
		}

		void IList.RemoveAt(int index)
		{
			m_Upstream.RemoveAt(index);
		}

		object IList.this[int index]
		{
			get => m_Upstream[index];
			set => ((IList) m_Upstream)[index] = value;
		}

		bool IList.IsReadOnly => ((IList) m_Upstream).IsReadOnly;

		public bool IsFixedSize => ((IList) m_Upstream).IsFixedSize;

		public void CopyTo(Array array, int index)
		{
			((ICollection) m_Upstream).CopyTo(array, index);
		}

		int ICollection.Count => m_Upstream.Count;

		public object SyncRoot => ((ICollection) m_Upstream).SyncRoot;

		public bool IsSynchronized => ((ICollection) m_Upstream).IsSynchronized;

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_Upstream.GetEnumerator();
		}

		#endregion

		#region IBindingList Members

		/// <summary>
		/// Starts an add-new on the wrapped list; binding later finishes it with EndNew or drops it
		/// with CancelNew, both forwarded below.
		/// </summary>
		public object AddNew()
		{
			return m_Upstream.AddNew();
		}

		public void AddIndex(PropertyDescriptor property)
		{
			((IBindingList) m_Upstream).AddIndex(property);
		}

		public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			((IBindingList) m_Upstream).ApplySort(property, direction);
		}

		public int Find(PropertyDescriptor property, object key)
		{
			return ((IBindingList) m_Upstream).Find(property, key);
		}

		public void RemoveIndex(PropertyDescriptor property)
		{
			((IBindingList) m_Upstream).RemoveIndex(property);
		}

		public void RemoveSort()
		{
			((IBindingList) m_Upstream).RemoveSort();
		}

		public bool AllowNew => m_Upstream.AllowNew;

		public bool AllowEdit => m_Upstream.AllowEdit;

		public bool AllowRemove => m_Upstream.AllowRemove;

		public bool SupportsChangeNotification => ((IBindingList) m_Upstream).SupportsChangeNotification;

		public bool SupportsSearching => ((IBindingList) m_Upstream).SupportsSearching;

		public bool SupportsSorting => ((IBindingList) m_Upstream).SupportsSorting;

		public bool IsSorted => ((IBindingList) m_Upstream).IsSorted;

		public PropertyDescriptor SortProperty => ((IBindingList) m_Upstream).SortProperty;

		public ListSortDirection SortDirection => ((IBindingList) m_Upstream).SortDirection;

		/// <summary>
		/// Raised only by OnUpstreamListChangedOnUiThread, on the invoker's thread whenever the
		/// upstream change came from another thread.
		/// </summary>
		public event ListChangedEventHandler ListChanged;

		#endregion

		#region ICancelAddNew Members

		/// <summary>
		/// The index is that of the pending new item in the wrapped list, since proxy and wrapped
		/// list share the same indices.
		/// </summary>
		public void CancelNew(int itemIndex)
		{
			m_Upstream.CancelNew(itemIndex);
		}

		public void EndNew(int itemIndex)
		{
			m_Upstream.EndNew(itemIndex);
		}

		#endregion

		#region IRaiseItemChangedEvents Members

		/// <summary>
		/// Reports the wrapped list's answer, because the item-changed events it raises are the
		/// ones passed on through ListChanged.
		/// </summary>
		public bool RaisesItemChangedEvents => ((IRaiseItemChangedEvents) m_Upstream).RaisesItemChangedEvents;

		#endregion
	}
}
