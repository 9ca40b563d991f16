using System;
using System.Collections;
using System.ComponentModel;

namespace ZalriLio.LogRescue.Engine.Helpers
{
	/// <summary>
	/// Provides abstraction of a list of LogEntryExtract objects, which may be a filtered view of them, or a
	/// mutable list.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FilteredLogEntryExtractList : AbstractLogEntryExtractList
	{
		/// <summary>
		/// Constructor, which initialises from another extract list, forming an unmodifiable view of it.
		/// </summary>
		public FilteredLogEntryExtractList(FilteredLogEntryExtracts extracts)
		{
			if (extracts == null)
				throw new System.ArgumentNullException();

			m_LogEntryExtractList = extracts;
		}

    /// <summary>
    /// Returns the actual number of entries in the list.
    /// </summary>
    public override int Count
    {
      get
      {
        return m_LogEntryExtractList.Count;
      }
    }

		/// <summary>
		/// Retrieves an entry at a given index.
		/// </summary>
		public override LogEntryExtract this[int index]
		{
			get
			{
        return m_LogEntryExtractList[index];
			}
		}

		/// <summary>
		/// Sorts the list.  In this case, it is sorted according to the sorting criteria embedded in the internal LogEntryExtractList object.
		/// </summary>
		public override void Sort()
		{
			m_LogEntryExtractList.Sort();
		}

    /// <summary>
    /// Clears all flags set by the user.
    /// </summary>
    public override void ClearUserSelections()
    {
      m_LogEntryExtractList.ClearUserSelections();
    }

    /// <summary>
    /// Returns an enumerator that can iterate through a collection.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
      return m_LogEntryExtractList.GetEnumerator();
    }

    /// <summary>
    /// Returns true, as this class allows the Sort and SortCriteria properties to be used.
    /// </summary>
    public override bool Sortable { get { return true; } }

		/// <summary>
		/// Returns a SortCriteriaContainer object, which embeds the current sorting critiera in the object's LogEntryExtractList.
		/// </summary>
		public override ZalriLio.LogRescue.Engine.FilteredLogEntryExtracts.SortCriteriaContainer SortCriteria 
		{
			get 
			{
				return m_LogEntryExtractList.SortCriteria;
			}
		}
    /// <summary>
    /// Cancels the currently progressing operation.
    /// </summary>
    public override void CancelOperation()
    {
      m_LogEntryExtractList.CancelOperation();
    }

		#region Private data members

		private FilteredLogEntryExtracts m_LogEntryExtractList;
		
		#endregion
	}
}
