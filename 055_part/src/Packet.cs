/// <summary>
/// The base routing packet holds a Handled flag, opaque route state and a name; each new packet is
/// named from a shared static counter, so the first is "1".
/// </summary>
internal class Packet : IPacket
{
	private bool handled = false;
	private object routeState = null;
	private string packetName = string.Empty;

	public Packet()
	{
		packetName = (++packetCount).ToString();
	}

	public bool Handled
	{
		get { return handled; }
		set { handled = value; }
	}

	public object RouteState
	{
		get { return routeState; }
		set { routeState = value; }
	}

	public string PacketName
	{
		get { return packetName; }
		set { packetName = value; }
	}

	private static int packetCount = 0;
}
