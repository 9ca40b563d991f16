namespace ZalriLio.SQLToolsUI.StringFilter
{
	/// <summary>
	/// Describes an object that can be filtered.
	/// </summary>
	public interface IStringFilterable
	{
		/// <summary>
		/// Property representing a collection of string values used for filtering.
		/// </summary>
		System.Collections.Generic.ICollection<string> FilterValues
		{
			// Whole values that a filter string is matched against.
			get;
		}

		/// <summary>
		/// Property representing a collection of substrings used for filtering.
		/// </summary>
		System.Collections.Generic.ICollection<string> FilterSubstrings
		{
			// Values matched by substring rather than whole; this can be slower than the exact
			// lists.
			get;
		}

		/// <summary>
		/// Property representing a collection of exact strings, for example, "All user tables", used for filtering.
		/// </summary>
		System.Collections.Generic.ICollection<string> FilterExact
		{
			// Fixed labels that match only when the filter text is exactly equal to them.
			get;
		}
	}

	/// <summary>
	/// Used for client-specific, sometimes slow processing within a <see cref="StringFilter.MatchesFilter(StringFilter.MatchesSubstring)"/> operation.
	/// </summary>
	public delegate bool MatchesSubstring(int index, string substring);
}
