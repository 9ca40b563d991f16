/*
 * Contracts for a tree of named routers that pass packets. Each router has a Parent and Children,
 * receives packets, and routes them with a route type and the calling router. Command and service
 * packets extend IPacket. Command hosts register services by Type and handlers by command name,
 * and an access policy permits or denies services by Type.
 */
using System;

public interface IRouter {
	bool ReceiveObject(IPacket packet);

	void RouteObject(IPacket packet, RouteType routeType, IRouter caller);

	IRouter Parent { get; set; }

	IRouterCollection Children { get; }

	string RouterName { get; set; }
}

/// <summary>
/// Handler type that AddCommand registers under a command name; it receives the whole command
/// packet, including its Args and ReturnValue.
/// </summary>
public delegate void CommandHandler(ICommandPacket command);

public interface IPacket {
	bool Handled { get; set; }

	object RouteState { get; set; }

	string PacketName { get; set; }
}

public interface IRouterCollection : System.Collections.IEnumerable {
	int Count { get; }

	IRouter this[int index] { get; }

	void Add(IRouter router);

	void Remove(IRouter router);

	void Clear();

	bool Contains(IRouter router);
}

public interface IServiceAccessPolicy {
	void DenyAllServiceAccess();

	void PermitAllServiceAccess();

	void DenyService(Type serviceType);

	void PermitService(Type serviceType);

	bool IsServicePermitted(Type serviceType);
}

public interface IChildContainer {
	void AddChild(object child);

	void RemoveChild(object child);

	void ClearChildren();
}

public interface ICommandHost {
	object GetService(Type serviceType);

	bool ExecuteCommand(ICommandPacket command);

	void AddService(Type serviceType, object service);

	void RemoveService(Type serviceType);

	void AddCommand(string commandName, CommandHandler handler);

	void RemoveCommand(string commandName);
}

public interface ICommandPacket : IPacket {
	string Command { get; set; }

	object ReturnValue { get; set; }

	IArgumentList Args { get; }
}

public interface IArgumentList : System.Collections.IEnumerable {
	int Count { get; set; }

	object this[int index] { get; set; }
}

public interface IServicePacket : IPacket {
	Type ServiceType { get; set; }

	object Service { get; set; }
}
