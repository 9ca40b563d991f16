/*
 * Adds a child to a ChildHost on construction and removes it on the first Dispose; later calls do
 * nothing.
 */
using System;

public class ChildScope : IDisposable
{
	private ChildHost host;
	private object child;
	private bool disposed = false;

	public ChildScope(ChildHost link, object child)
	{
		host = link;
		this.child = child;
		host.AddChild(child);
	}

	public void Dispose()
	{
		if (!disposed)
		{
			host.RemoveChild(child);
			disposed = true;
		}
	}
}
