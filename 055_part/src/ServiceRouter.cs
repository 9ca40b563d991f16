/*
 * A router that hands out services and runs commands by routing packets: GetService sends a
 * ServiceRequest as a projectile and ExecuteCommand broadcasts a command, and both start with this
 * router as the caller. Services are kept in a table keyed by type, and the access mode starts at
 * 0, the same value PermitAllServiceAccess sets.
 */
using System;
using System.Collections;

public partial class ServiceRouter : RouterNode, ICommandHost, IServiceAccessPolicy
{
	private Hashtable services;
	private Hashtable commands;

	public ServiceRouter()
	{
		services = new Hashtable();
		serviceAccessMode = 0;
		commands = new Hashtable();
	}

	public object GetService(Type serviceType)
	{
		// The permission check runs before any routing, so a denied type never produces a request.
		if (!IsServicePermitted(serviceType))
		{
			throw new ServiceAccessException();
		}

		ServiceRequest request = new ServiceRequest();
		request.ServiceType = serviceType;
		RouteObject(request, RouteType.Projectile, this);
		if (request.Handled && request.Service != null)
		{
			return request.Service;
		}
		return null;
	}

	public bool ExecuteCommand(ICommandPacket command)
	{
		RouteObject(command, RouteType.Broadcast, this);
		return command.Handled;
	}

	public void AddService(Type serviceType, object service)
	{
		// Indexer assignment replaces any service already stored under the same type instead of
		// throwing.
		services[serviceType] = service;
	}

	public void RemoveService(Type serviceType)
	{
		services.Remove(serviceType);
	}

	public void DenyAllServiceAccess()
	{
		serviceAccessMode = 1;
	}

	public void PermitAllServiceAccess()
	{
		serviceAccessMode = 0;
	}
}
