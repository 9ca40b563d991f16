/*
 * GetService sets ServiceType and returns Service only when the packet comes back Handled with a
 * non-null Service.
 */
using System;

internal class ServiceRequest : Packet, IServicePacket, IPacket
{
	public Type ServiceType
	{
		get { return serviceType; }
		set { serviceType = value; }
	}

	public object Service
	{
		get { return service; }
		set { service = value; }
	}

	private Type serviceType = null;
	private object service = null;

	public ServiceRequest()
	{
	}
}
