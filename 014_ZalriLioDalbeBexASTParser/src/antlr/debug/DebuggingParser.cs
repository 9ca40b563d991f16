namespace antlr.debug
{
	/// <summary>
	/// Lets debug listeners turn the ordinal numbers carried in events back into rule and predicate
	/// names.
	/// </summary>
	public interface DebuggingParser
	{
		/// <summary>
		/// Gets a name of a grammar rule by an ordinal number.
		/// </summary>
		/// <returns> a rule name or <code>null</code>
		/// if ordinal number is out of range.
		/// </returns>
		string getRuleName(int n);

		/// <summary>
		/// Gets a name of semantic predicate by an ordinal number.
		/// </summary>
		/// <returns> a predicate name or <code>null</code>
		/// if ordinal number is out of range.
		/// </returns>
		string getSemPredName(int n);
	}
}
