using ZalriLio.Memory.Engine;
/// <summary>
/// Pairs a process name and ID. The name is empty when the native name lookup failed.
/// </summary>
internal class ProcessInfo : IIdentifiedItem
{
	#region Fields

	private string _name;
	int _processID;

	#endregion

	#region Con/Destruction

	public ProcessInfo(string name, int processID)
	{
		_name = name;
		_processID = processID;
	}
	
	#endregion

	#region Properties
	
	public string Name { get {  return _name; } }
	public int ID { get {  return _processID; } }
	
	#endregion

}
