/*
 * Keeps Field objects in insertion order with index lookup. AddFieldIfNotExists skips a field that
 * the list already contains, as judged by the field's Equals.
 */
using System.Collections;
using ZalriLio.DalbeBex.Engine;

internal sealed class FieldList : CollectionBase
{
	internal FieldList()
	{
	}

	internal int AddField(Field field)
	{
		return InnerList.Add(field);
	}

	internal void AddFieldIfNotExists(Field field)
	{
		if (!InnerList.Contains(field))
		{
			InnerList.Add(field);
		}
	}

	internal Field this[int index]
	{
		get
		{
			return (Field)(InnerList[index]);
		}
	}
}
