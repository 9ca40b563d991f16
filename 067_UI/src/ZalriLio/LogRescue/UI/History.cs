using System.Collections;
using System;

namespace ZalriLio.LogRescue.UI
{
	/// <summary>
	/// The history state
	/// </summary>
	internal class NavigationHistory
	{
		/// <summary>
		/// New history
		/// </summary>
		public NavigationHistory()
		{
			m_historyItems = new ArrayList();
		}

		#region public methods

		/// <summary>
		/// Can this history move backwards?
		/// </summary>
		public bool CanGoBack
		{
			// The index starts at -1, so a new history can go neither back nor forward, and
			// Current throws until the first Push.
			get { return m_currentHistoryItem > 0; }
		}

		/// <summary>
		/// Can this history move forwards?
		/// </summary>
		public bool CanGoForward
		{
			get { return m_currentHistoryItem < m_historyItems.Count - 1; }
		}

		/// <summary>
		/// Moves the history backwards
		/// </summary>
		public object Back()
		{
			if (!CanGoBack)
			{
				throw new HistoryBoundsException();
			}
			return m_historyItems[--m_currentHistoryItem];
		}

		/// <summary>
		/// Moves the history forwards
		/// </summary>
		public object Forward()
		{
			if (!CanGoForward)
			{
				throw new HistoryBoundsException();
			}
			return m_historyItems[++m_currentHistoryItem];
		}

		/// <summary>
		/// Removes the forward history from the specified index
		/// </summary>
		/// <param name="index">Index from which to remove forward history</param>
		private void RemoveForwardHistory(int index)
		{
			for (int nextIndex = m_historyItems.Count - 1; nextIndex >= index; nextIndex--)
			{
				m_historyItems.RemoveAt(nextIndex);
			}
		}

		/// <summary>
		/// Adds a history item
		/// </summary>
		public object Push()
		{
			// The list is cloned before changing it so that Rollback can restore the previous
			// list. For example, items [a,b,c] at index 0 become [a,x] at index 1, and Rollback
			// restores [a,b,c] at index 0.
			m_oldHistory = m_historyItems;
			m_historyItems = (ArrayList) m_oldHistory.Clone();
			object historyItem = new object();
			RemoveForwardHistory(++m_currentHistoryItem);
			m_historyItems.Add(historyItem);
			return historyItem;
		}

		/// <summary>
		/// The current item in the history.
		/// </summary>
		/// <returns>Current item in the history.</returns>
		public object Current()
		{
			return m_historyItems[m_currentHistoryItem];
		}

		/// <summary>
		/// Removes the last addition
		/// </summary>
		public void Rollback()
		{
			// After a Rollback both fields refer to the same list, so a second Rollback has no
			// effect until the next Push.
			if (m_historyItems != m_oldHistory)
			{
				this.m_historyItems = m_oldHistory;
				m_currentHistoryItem--;
			}
		}
		#endregion

		#region private members
		private ArrayList m_oldHistory;
		private ArrayList m_historyItems;
		private int m_currentHistoryItem = -1;
		#endregion
	}

	/// <summary>
	/// The HistoryEventArgs class is used to hold state data at the time of a filter being applied.
	/// </summary>
	internal class HistoryEventArgs : EventArgs
	{
		/// <summary>
		/// Default ctor
		/// </summary>
		/// <param name="historyKey">The key saved in the history.</param>
		internal HistoryEventArgs(object historyKey)
		{
			this.historyKey = historyKey;
		}

		/// <summary>
		/// The key saved in the history at the time this historyItem was created.
		/// </summary>
		/// <value>Key saved in the history.</value>
		public object HistoryKey
		{
			get { return historyKey; }
		}

		private object historyKey;
	}
}
