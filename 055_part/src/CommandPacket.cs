/// <summary>
/// A packet that carries a command name (empty by default), a growable argument list and a return
/// value slot; ExecuteCommand broadcasts it and reports Handled.
/// </summary>
internal class CommandPacket : Packet, ICommandPacket, IPacket
{
	public string Command
	{
		get { return command; }
		set { command = value; }
	}

	public object ReturnValue
	{
		get { return returnValue; }
		set { returnValue = value; }
	}

	public IArgumentList Args
	{
		get { return args; }
	}

	private string command = string.Empty;
	private ArgumentList args = new ArgumentList();
	private object returnValue = null;

	public CommandPacket()
	{
	}
}
