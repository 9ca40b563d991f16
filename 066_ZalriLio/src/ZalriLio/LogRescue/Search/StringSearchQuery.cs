namespace ZalriLio.LogRescue.Search
{
	using System;
	using System.Text;

	/// <summary>
	/// A class that represents a basic string query
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class StringSearchQuery : ISearchQuery
	{
		#region Variables
		private string m_QueryString;
		private string m_RegexString;
		#endregion // Variables

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="StringSearchQuery" /> class.
		/// </summary>
		/// <param name="queryString">The search string.</param>
		public StringSearchQuery(string queryString)
		{
			m_QueryString = queryString;

			if (queryString != null)
			{
				StringBuilder findString = new StringBuilder(queryString);
				// Goes from the end backwards so that inserting characters does not shift the ones
				// still to be checked. For example, "a.b" becomes "a\.b".
				for (int index = findString.Length - 1; index >= 0; index--)
				{
					// Escapes the regex metacharacters listed, so the query is matched as plain
					// text.
					if ("[\\^$.|?*+(){".IndexOf(findString[index]) >= 0)
					{
						findString.Insert(index, '\\');
					}
				}
				m_RegexString = findString.ToString();
			}
		}
		#endregion // Constructors

		#region Properties
		/// <summary>
		/// Gets the query string.
		/// </summary>
		/// <value>The query string.</value>
		public string RawQueryString
		{
			get
			{
				return m_QueryString;
			}
		}

		/// <summary>
		/// The Query string you passed to this query encoded in such a way it can be used as a regex pattern
		/// </summary>
		public string QueryString
		{
			get
			{
				return m_RegexString;
			}
		}
		#endregion // Properties

		#region Methods
		/// <summary>
		/// Returns a <see cref="System.String"></see> that represents the current <see cref="System.Object"></see>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"></see> that represents the current <see cref="System.Object"></see>.
		/// </returns>
		public override string ToString()
		{
			// Returns the escaped pattern, not the text as typed.
			return QueryString;
		}
		#endregion // Methods
	}
}
