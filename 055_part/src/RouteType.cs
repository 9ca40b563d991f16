/// <summary>
/// How a packet travels the router tree: a projectile stops at the first router that handles it;
/// a broadcast is offered to every router.
/// </summary>
public enum RouteType
{
	Projectile,
	Broadcast
}

public partial class RouterNode
{
	/// <summary>
	/// Entry point for a packet arriving from caller (this node, its parent or a child).
	/// </summary>
	public virtual void RouteObject(IPacket packet, RouteType routeType, IRouter caller)
	{
		if (routeType == RouteType.Broadcast)
		{
			Route_Broadcast(packet, routeType, caller);
		}
		else
		{
			Route_Projectile(packet, routeType, caller);
		}
	}

	/// <summary>
	/// Offered here, then passed up (unless it came from the parent) and down to the children.
	/// </summary>
	protected virtual void Route_Broadcast(IPacket packet, RouteType routeType, IRouter caller)
	{
		if (ReceiveObject(packet))
		{
			packet.Handled = true;
		}

		RouteUp(packet, routeType, caller);
		RouteDown(packet, routeType, caller);
	}
}
