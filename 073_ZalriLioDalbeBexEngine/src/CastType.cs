namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// This enum represents different data casting types
    /// </summary>
	enum CastType
	{
		/// <summary>
		/// This value represents explicit data casting (CAST function or CONVERT function).
		/// </summary>
		Explicit = 1,

		/// <summary>
		/// This value represents implicit data casting (just assignment of a variable of one type
		/// to a variable of another type).
		/// </summary>
		Implicit = 2,

		/// <summary>
		/// This value represents no data casting.
		/// </summary>
		None = 3,

		/// <summary>
		/// This value represents an implicit cast, however it should be explicit. This should raise 
		/// a warning
		/// </summary>
		ImplicitWithWarning = 4
	}
}
