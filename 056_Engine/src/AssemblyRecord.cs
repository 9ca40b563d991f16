/// <summary>
/// An assembly loaded in the profiled process as read from profile data: its id, name, MVID,
/// application domain, optional full assembly name and the modules it holds.
/// </summary>
internal class AssemblyRecord
{
	private readonly ulong fID;
	private readonly string fName;
	private readonly string fMVID;
	private readonly string fAppDomainName;
	private readonly byte[] fAssemblyName;
	private ModuleMap fModules = new ModuleMap();

	public AssemblyRecord(ulong id, string name, string mvid, string appDomainName, byte[] assemblyName)
	{
		this.fID = id;
		this.fName = name;
		this.fMVID = mvid;
		this.fAppDomainName = appDomainName;
		this.fAssemblyName = assemblyName;
	}

	public ulong GetId()
	{
		return this.fID;
	}

	public string GetName()
	{
		return this.fName;
	}

	public string GetMvid()
	{
		return this.fMVID;
	}

	public string GetAppDomainName()
	{
		return this.fAppDomainName;
	}

	public bool HasAssemblyName()
	{
		return this.fAssemblyName != null;
	}

	public byte[] GetAssemblyName()
	{
		return this.fAssemblyName;
	}

	public ModuleMap GetModules()
	{
		return this.fModules;
	}

	public void SetModules(ModuleMap modules)
	{
		this.fModules = modules;
	}
}
