/// <summary>
/// Keeps TableFieldChanges in insertion order in the base InnerList; Item casts by index and
/// AddFieldChanges appends.
/// </summary>
[System.Reflection.DefaultMemberAttribute("Item")]
internal sealed class TableFieldChangesCollection : ZalriLio.LogRescue.Engine.InternalCollectionBase
{
	internal TableFieldChangesCollection()
	{
	}

	public TableFieldChanges Item(int index)
	{
		return (TableFieldChanges)base.InnerList[index];
	}

	internal void AddFieldChanges(TableFieldChanges changes)
	{
		base.InnerList.Add(changes);
	}
}
