namespace ZalriLio.LogRescue.Scripting
{
	using System.Collections;

	/// <summary>
	/// A list of Warnings
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class Warnings
	{
		private int _nextID;
		private IList _list;

		/// <summary>
		/// Initializes a new instance of the <see cref="Warnings" /> class.
		/// </summary>
		internal Warnings()
		{
			this._list = new ArrayList();
		}

		/// <summary>
		/// Adds a warning for the specified table name.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="message">The message.</param>
		/// <param name="severity">The severity.</param>
		/// <returns>The Warning that was added</returns>
		internal Warning AddWarning(string tableName, string message, WarningSeverity severity)
		{
			// Pre-increment makes the first ID 1, and IDs are never reused inside one list,
			// because warnings are never removed.
			Warning warning = new Warning(++this._nextID, tableName, message, severity);
			this._list.Add(warning);
			return warning;
		}

		/// <summary>
		/// Gets the <see cref="ZalriLio.LogRescue.Scripting.Warning" /> at the specified index.
		/// </summary>
		/// <value></value>
		public Warning this[int index]
		{
			get
			{
				return (Warning)this._list[index];
			}
		}

		/// <summary>
		/// The count of warnings
		/// </summary>
		public int Count
		{
			get
			{
				return _list.Count;
			}
		}

		/// <summary>
		/// Gets the count of warnings with the specified severity.
		/// </summary>
		/// <param name="severity">The severity.</param>
		/// <returns></returns>
		public int GetCount(WarningSeverity severity)
		{
			int count = 0;
			// Counts by a linear scan on every call, so it costs O(n) for each severity.
			for (int index = 0, max = Count; index < max; index++)
			{
				if (this[index].Severity == severity)
				{
					count++;
				}
			}
			return count;
		}
	}
}
