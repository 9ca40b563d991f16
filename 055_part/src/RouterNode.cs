using System;

public partial class RouterNode : IRouter
{
	private RouterChildren children;
	private string id;
	private IRouter parent = null;
	private string name = string.Empty;

	public RouterNode()
	{
		// The id is a process-wide counter and serves as the name until one is set.
		id = (++instanceCount).ToString();
		children = new RouterChildren(this);
	}

	public IRouter Parent
	{
		get { return parent; }
		set { parent = value; }
	}

	public IRouterCollection Children
	{
		get { return children; }
	}

	public virtual bool ReceiveObject(IPacket packet)
	{
		return false;
	}

	/// <summary>
	/// Handle locally if possible; otherwise pass up unless the request came from the parent, and
	/// then, if still unhandled, go down to the children other than the caller. So a request
	/// reaches the top before any sibling subtree.
	/// </summary>
	protected virtual void Route_Projectile(IPacket packet, RouteType routeType, IRouter caller)
	{
		if (ReceiveObject(packet))
		{
			packet.Handled = true;
			return;
		}

		// Skipping a caller that is the parent stops a packet coming down from bouncing back up.
		if (parent != null && caller != parent)
		{
			RouteUp(packet, routeType, caller);
			if (packet.Handled)
			{
				return;
			}
		}

		RouteDown(packet, routeType, caller);
	}

	protected virtual void RouteUp(IPacket packet, RouteType routeType, IRouter caller)
	{
		if (parent != null && caller != parent)
		{
			Log(StringDecoder.Decode("ᓛᓘᓞᓝᓒᓗᓐᒉᓞᓙᒉᓝᓘᒉᓙᓊᓛᓎᓗᓝᒗ"));
			parent.RouteObject(packet, routeType, this);
		}
	}

	protected virtual void RouteDown(IPacket packet, RouteType routeType, IRouter caller)
	{
		foreach (IRouter child in children)
		{
			// The child that sent the packet is skipped, and the walk stops at the first child
			// that handles it.
			if (caller != child)
			{
				Log(StringDecoder.Decode("ᓛᓘᓞᓝᓒᓗᓐᒉᓍᓘᓠᓗᒉᓝᓘᒉᓌᓑᓒᓕᓍᒗ"));
				child.RouteObject(packet, routeType, this);
				if (packet.Handled)
				{
					break;
				}
			}
		}
	}

	public string RouterName
	{
		get
		{
			// An empty or null name falls back to the numeric id.
			if (name != null && name != string.Empty)
			{
				return name;
			}
			return id;
		}
		set { name = value; }
	}

	protected void Log(string message, params object[] args)
	{
		Console.WriteLine(string.Format(StringDecoder.Decode("ᒬᓘᓛᒣᒉᓤᒙᓦᒣᒉᓤᒚᓦ"), RouterName, message), args);
	}

	private static int instanceCount = 0;
}
