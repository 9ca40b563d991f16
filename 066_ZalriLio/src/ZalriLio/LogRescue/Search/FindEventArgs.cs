namespace ZalriLio.LogRescue.Search
{
	using System;
	using ZalriLio.LogRescue.Engine;

	/// <summary>
	/// The event that is raised when Data is found
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class FindEventArgs : EventArgs
	{
		#region Variables
		private LogEntryExtract m_Extract;
		/// <summary>
		/// Holds the extract itself for a table-name match, or the field name for a field match.
		/// </summary>
		private object m_Match;
		#endregion // Variables

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="FindEventArgs" /> class.
		/// </summary>
		/// <param name="extract">The extract.</param>
		/// <param name="match">The match.</param>
		internal FindEventArgs(LogEntryExtract extract, object match)
		{
			m_Extract = extract;
			m_Match = match;
		}
		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the extract.
		/// </summary>
		/// <value>The extract.</value>
		public LogEntryExtract Extract
		{
			get
			{
				return m_Extract;
			}
		}

		/// <summary>
		/// Gets the match.
		/// </summary>
		/// <value>The match.</value>
		public object Match
		{
			get
			{
				return m_Match;
			}
		}
		#endregion // Properties

	}
}
