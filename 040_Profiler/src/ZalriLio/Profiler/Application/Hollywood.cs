namespace ZalriLio.Profiler.Application
{
	/// <summary>
	/// Reports whether a catastrophic failure has occurred.
	/// </summary>
	public static class Hollywood
	{
		/// <summary>
		/// Always returns <c>false</c>.
		/// </summary>
		public static bool HasDetonated()
		{
			// There is no condition here, so callers that branch on this always take the false
			// path.
			return false;
		}
	}
}
