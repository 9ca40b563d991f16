namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// The kind of change a user made to the owner mappings, recorded so it can be replayed.
	/// </summary>
	public enum SelectTableEventAction
	{
		MapOwners,
		UnmapMapping
	}

	/// <summary>
	/// One recorded user change to the mappings: what was done, and the names it was done to
	/// (an OwnerPairReference for MapOwners, the owner name for UnmapMapping).
	/// </summary>
	public class SelectTableEvent
	{
		public SelectTableEventAction action;
		public object data;

		public SelectTableEvent(SelectTableEventAction action, object data)
		{
			this.action = action;
			this.data = data;
		}
	}
}
