using System;
using System.Collections;

public partial class ServiceRouter
{
	private int serviceAccessMode;
	private Hashtable permittedServices = new Hashtable();
	private Hashtable deniedServices = new Hashtable();

	/// <summary>
	/// Under deny-all only the types permitted one by one pass; under permit-all every type passes
	/// except those denied one by one.
	/// </summary>
	public bool IsServicePermitted(Type serviceType)
	{
		if (serviceAccessMode == 1)
		{
			return permittedServices.ContainsKey(serviceType);
		}
		return !deniedServices.ContainsKey(serviceType);
	}

	public void DenyService(Type serviceType)
	{
		permittedServices.Remove(serviceType);
		deniedServices[serviceType] = true;
	}

	public void PermitService(Type serviceType)
	{
		deniedServices.Remove(serviceType);
		permittedServices[serviceType] = true;
	}

	/// <summary>
	/// Adding a name again replaces the earlier handler.
	/// </summary>
	public void AddCommand(string commandName, CommandHandler handler)
	{
		commands[commandName] = handler;
	}

	public void RemoveCommand(string commandName)
	{
		commands.Remove(commandName);
	}

	/// <summary>
	/// Answers a service packet from this router's services and runs a command packet's handler
	/// when this router holds one of that name.
	/// </summary>
	public override bool ReceiveObject(IPacket packet)
	{
		IServicePacket servicePacket = packet as IServicePacket;
		if (servicePacket != null)
		{
			object service = services[servicePacket.ServiceType];
			if (service == null)
			{
				return false;
			}
			servicePacket.Service = service;
			return true;
		}

		ICommandPacket commandPacket = packet as ICommandPacket;
		if (commandPacket != null)
		{
			CommandHandler handler = (CommandHandler)commands[commandPacket.Command];
			if (handler == null)
			{
				return false;
			}
			handler(commandPacket);
			return true;
		}

		return false;
	}
}
