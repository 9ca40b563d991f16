/*
 * Keeps a router's child list and the children's Parent links in step: Add ignores duplicates and
 * sets the child's Parent to the owner, while Remove and Clear reset it to null.
 */
using System;
using System.Collections;

public class RouterChildren : IRouterCollection, IEnumerable
{
	private IRouter parent;
	private ArrayList list = new ArrayList();

	public RouterChildren(IRouter parent)
	{
		this.parent = parent;
	}

	public int Count
	{
		get { return list.Count; }
	}

	public IRouter this[int index]
	{
		get { return (IRouter)list[index]; }
	}

	public void Add(IRouter Router)
	{
		// Without this check, a duplicate would be listed twice and reparented again.
		if (!list.Contains(Router))
		{
			list.Add(Router);
			Router.Parent = parent;
		}
	}

	public void Remove(IRouter Router)
	{
		if (list.Contains(Router))
		{
			list.Remove(Router);
			Router.Parent = null;
		}
	}

	public void Clear()
	{
		// Parents are reset from a copy of the list before the list itself is emptied.
		foreach (IRouter Router in list.ToArray())
			Router.Parent = null;
		list.Clear();
	}

	public IEnumerator GetEnumerator()
	{
		return list.GetEnumerator();
	}

	public bool Contains(IRouter Router)
	{
		return list.Contains(Router);
	}
}
