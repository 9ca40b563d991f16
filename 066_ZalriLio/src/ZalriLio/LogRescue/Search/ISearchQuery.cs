namespace ZalriLio.LogRescue.Search
{
	/// <summary>
	/// A query the Finder runs over the log entries; the Finder reads it as a StringSearchQuery.
	/// </summary>
	public interface ISearchQuery
	{
	}
}
