using System;

namespace ZalriLio.Shared.ComponentModel
{
	/// <summary>
	/// How many rows of a list a selection model lets the user select at once.
	/// </summary>
	public enum ListSelectionMode
	{
		/// <summary>One row at a time.</summary>
		Single,
		/// <summary>One contiguous run of rows.</summary>
		SingleInterval
	}

	/// <summary>
	/// Raised when the selected rows between FirstIndex and LastIndex change.
	/// </summary>
	public delegate void ListSelectionDelegate(object sender, ListSelectionEventArgs e);

	/// <summary>
	/// The range of rows whose selection changed, and whether the change is still going on.
	/// </summary>
	public class ListSelectionEventArgs : EventArgs
	{
		private readonly int m_FirstIndex;
		private readonly int m_LastIndex;
		private readonly bool m_IsAdjusting;

		public ListSelectionEventArgs(int firstIndex, int lastIndex, bool isAdjusting)
		{
			m_FirstIndex = firstIndex;
			m_LastIndex = lastIndex;
			m_IsAdjusting = isAdjusting;
		}

		public int FirstIndex
		{
			get { return m_FirstIndex; }
		}

		public int LastIndex
		{
			get { return m_LastIndex; }
		}

		public bool IsAdjusting
		{
			get { return m_IsAdjusting; }
		}
	}

	/// <summary>
	/// The selected rows of a list, with anchor and lead indexes as the mouse and keyboard set them.
	/// </summary>
	public interface ListSelectionModel
	{
		event ListSelectionDelegate SelectionChange;

		void AddSelectionInterval(int index0, int index1);

		void RemoveSelectionInterval(int index0, int index1);

		void SetSelectionInterval(int index0, int index1);

		void ClearSelection();

		int AnchorSelectionIndex { get; set; }

		int LeadSelectionIndex { get; set; }

		int MaxSelectionIndex { get; }

		int MinSelectionIndex { get; }

		bool IsValueAdjusting { get; set; }

		ListSelectionMode SelectionMode { get; set; }

		bool IsSelectedIndex(int index);

		bool IsSelectionEmpty { get; }

		int SelectionCount { get; }
	}
}
