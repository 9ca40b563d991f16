namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// Outcome of mapping one pair of fields; only UnableToCompare marks the pair as unusable.
	/// </summary>
	public enum FieldMappingStatus
	{
        Success,
        /// <summary>
		/// A failure
		/// </summary>
		UnableToCompare
	}
}
