using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZalriLio.SQL.Shared;

namespace ZalriLio.LogRescue.Engine.Helpers
{
	/// <summary>
	/// Provides abstraction of a list of LogEntryExtract objects, which may be a filtered view of them, or a
	/// mutable list.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class AbstractLogEntryExtractList : ILogEntryExtractList, ICancellable, IEnumerable
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		protected AbstractLogEntryExtractList() {}

		/// <summary>
		/// Returns the status event handler
		/// </summary>
		public StatusEventHandler Status { get { return m_StatusEvent; } set { m_StatusEvent = value; } }

		/// <summary>
		/// Raise a status event.
		/// </summary>
		protected void OnStatus(StatusEventArgs e)
		{
			if (m_StatusEvent != null)
			{
				m_StatusEvent(this, e);
			}
		}
    private StatusEventHandler m_StatusEvent;

    /// <summary>
    /// The number of entries in the list.
    /// </summary>
    public abstract int Count { get; }

    /// <summary>
    /// Get the LogEntryExtract at the given index.
    /// </summary>
    public abstract LogEntryExtract this[int index] { get; }

		/// <summary>
		/// Raised when entries are deleted from the list.
		/// </summary>
		public event LogEntryExtractsDeletionHandler Deletion { [MethodImpl(MethodImplOptions.Synchronized)] add { m_HookUpDeletionHandler += value; } [MethodImpl(MethodImplOptions.Synchronized)] remove { m_HookUpDeletionHandler -= value; } }
		/// <summary>
		/// Raises the Deletion event for the given range of indices.
		/// </summary>
		protected void OnLogEntryExtractsDeletion(int first, int last)
		{
			if (m_HookUpDeletionHandler == null)
			{
				return;
			}
			m_HookUpDeletionHandler(this, new LogEntryExtractListEventArgs(first, last));
		}
		private LogEntryExtractsDeletionHandler m_HookUpDeletionHandler;

		/// <summary>
		/// Raised when entries are inserted into the list.
		/// </summary>
		public event LogEntryExtractsInsertionHandler Insertion { [MethodImpl(MethodImplOptions.Synchronized)] add { m_HookUpInsertionHandler += value; } [MethodImpl(MethodImplOptions.Synchronized)] remove { m_HookUpInsertionHandler -= value; } }
		/// <summary>
		/// Raises the Insertion event for the given range of indices.
		/// </summary>
		protected void OnLogEntryExtractsInsertion(int first, int last)
		{
			if (m_HookUpInsertionHandler == null)
			{
				return;
			}
			m_HookUpInsertionHandler(this, new LogEntryExtractListEventArgs(first, last));
		}
		private LogEntryExtractsInsertionHandler m_HookUpInsertionHandler;

		/// <summary>
		/// If true, the Sort and SortCriteria members may be used.
		/// </summary>
		public virtual bool Sortable { get { return false; } }

		/// <summary>
		/// Sorts the list.  If Sortable returns false, this method will
		/// throw a NotSupportedException.
		/// </summary>
		public abstract void Sort();

		/// <summary>
		/// If this interface is sortable, this property it will return the sort
		/// criteria for the object, as a SortCriteriaContainer object.  Otherwise,
		/// this method will throw a NotSupportedException.
		/// </summary>
		public virtual FilteredLogEntryExtracts.SortCriteriaContainer SortCriteria { get { throw new NotSupportedException(); } }

		/// <summary>
		/// Returns the position of a LogEntryExtract in the list.  If the extract is not
		/// in the list, this returns -1.
		/// </summary>
		public int IndexOf(LogEntryExtract extract)
		{
			for (int extractIndex = 0, extractCount = Count; extractIndex < extractCount; ++extractIndex)
			{
				if (this[extractIndex] == extract)
					return extractIndex;
			}

			return -1;
		}

    /// <summary>
    /// Clears all flags set by the user.
    /// </summary>
    public abstract void ClearUserSelections();

    /// <summary>
    /// Returns an enumerator that can iterate through a collection.
    /// </summary>
    public abstract IEnumerator GetEnumerator();

    /// <summary>
    /// The unique id for this AbstractLogEntryExtractList
    /// </summary>
    protected Guid m_ID = Guid.NewGuid();

    /// <summary>
    /// Cancels the currently progressing operation.
    /// </summary>
    public virtual void CancelOperation()
		{
      throw new NotSupportedException();
    }
	}
}
