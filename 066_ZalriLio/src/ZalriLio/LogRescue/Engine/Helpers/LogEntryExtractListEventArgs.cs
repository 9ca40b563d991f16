using System;
using System.ComponentModel;

namespace ZalriLio.LogRescue.Engine.Helpers
{
	/// <summary>
	/// Encapsulating information about events relating to changes in an AbstractLogEntryExtractList's
	/// contents.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LogEntryExtractListEventArgs : EventArgs
	{
		/// <summary>
		/// Internal constructor, as these parameters are only of interest to objects hooking up to events
		/// deriving from AbstractLogEntryExtractList.
		/// </summary>
		internal LogEntryExtractListEventArgs(int firstIndex, int lastIndex)
		{
			if (firstIndex < 0 || lastIndex < 0 || lastIndex < firstIndex)
			{
				throw new ArgumentException();
			}
			m_FirstIndex = firstIndex;
			m_LastIndex = lastIndex;
		}

		/// <summary>
		/// Returns the index of the first item affected in the list.
		/// </summary>
		public int FirstIndex { get { return m_FirstIndex; } }

		/// <summary>
		/// Returns the index of the last item affected in the list.
		/// </summary>
		public int LastIndex { get { return m_LastIndex; } }

		#region Privates
		private int m_FirstIndex;
		private int m_LastIndex;
		#endregion
	}
}
