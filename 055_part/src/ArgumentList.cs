/*
 * An argument list that grows on demand: writing past the end pads with nulls, reading past the
 * end returns null, and a negative index throws ArgumentException.
 */
using System;
using System.Collections;

internal class ArgumentList : IArgumentList, IEnumerable
{
	public int Count
	{
		get { return list.Count; }
		set
		{
			while (value > list.Count)
			{
				list.Add(null);
			}
			while (value < list.Count && list.Count > 0)
			{
				list.RemoveAt(list.Count - 1);
			}
		}
	}

	public object this[int index]
	{
		get
		{
			if (index < 0)
			{
				throw new ArgumentException();
			}
			if (index >= list.Count)
			{
				return null;
			}
			return list[index];
		}
		set
		{
			if (index < 0)
			{
				throw new ArgumentException();
			}
			if (index >= list.Count)
			{
				// Growing through Count pads with nulls, so setting index 3 on an empty list
				// leaves indices 0 to 2 null.
				Count = index + 1;
			}
			list[index] = value;
		}
	}

	public IEnumerator GetEnumerator()
	{
		return list.GetEnumerator();
	}

	private ArrayList list = new ArrayList();

	public ArgumentList()
	{
	}
}
