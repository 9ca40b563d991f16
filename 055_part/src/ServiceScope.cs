/*
 * Registers a service on a ChildHost for the scope's lifetime; the first Dispose removes whatever
 * is stored under that type at that time.
 */
using System;

public class ServiceScope : IDisposable
{
	private ChildHost host;
	private Type serviceType;
	private bool disposed = false;

	public ServiceScope(ChildHost link, Type serviceType, object service)
	{
		host = link;
		this.serviceType = serviceType;
		host.AddService(serviceType, service);
	}

	public void Dispose()
	{
		if (!disposed)
		{
			host.RemoveService(serviceType);
			disposed = true;
		}
	}
}
