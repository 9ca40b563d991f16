using System.Collections;
using System.ComponentModel;

namespace ZalriLio.LogRescue.Engine.Helpers
{
	/// <summary>
	/// A mutable list of log entry extracts.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MutableLogEntryExtractList : AbstractLogEntryExtractList
	{
		/// <summary>
		/// Constructor, which initalises with an empty list.
		/// </summary>
		public MutableLogEntryExtractList() 
		{
			m_LogEntryExtracts = new ArrayList();
		}

    /// <summary>
    /// Returns the number of entries in the list.
    /// </summary>
    public override int Count 
		{
			get 
			{
				int count;
				lock (m_LogEntryExtractsSemaphore)
				{
					count = m_LogEntryExtracts.Count;
				}
				return count;
			}
		}

		/// <summary>
		/// Retrieves an entry at a given index.
		/// </summary>
		public override LogEntryExtract this[int index]
		{
			get
			{
				LogEntryExtract lex;
				lock (m_LogEntryExtractsSemaphore)
				{
					lex = (LogEntryExtract)m_LogEntryExtracts[index];
				}
				return lex;
			}
		}

    /// <summary>
    /// Sorts the list.  This method is not supported in MutableLogEntryExtractList.
    /// </summary>
    public override void Sort()
    {
      throw new System.NotSupportedException();
    }

    /// <summary>
    /// Clears all flags set by the user.
    /// </summary>
    public override void ClearUserSelections()
    {
      lock (m_LogEntryExtractsSemaphore)
      {
        foreach (LogEntryExtract lex in this)
        {
          lex.UserSelected = false;
        }
      }
    }

    /// <summary>
    /// Returns an enumerator that can iterate through a collection.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
      return m_LogEntryExtracts.GetEnumerator();
    }

    /// <summary>
    /// Adds an extra LogEntryExtract object to the end of the collection.
    /// </summary>
    public void Add(LogEntryExtract lex)
    {
      if (lex == null)
        throw new System.ArgumentNullException();

      int origCount = 0;
      lock (m_LogEntryExtractsSemaphore)
      {
        origCount = m_LogEntryExtracts.Count;
        m_LogEntryExtracts.Add(lex);
      }
      OnLogEntryExtractsInsertion(origCount, origCount);
    }

    /// <summary>
    /// The internal list of entries.
    /// </summary>
    private System.Collections.IList m_LogEntryExtracts;
    private readonly object m_LogEntryExtractsSemaphore = new object();
  }
}
