namespace ZalriLio.LogRescue.Search
{
	/// <summary>
	/// Handler for the Find event.
	/// </summary>
	public delegate void FindEventHandler(object source, FindEventArgs args);
}
