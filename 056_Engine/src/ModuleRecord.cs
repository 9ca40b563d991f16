/*
 * Holds one module's id, name, file name and MVID, which are set once through the CreateModule
 * factory because the constructor is private. ModuleMap keys these records by GetModuleId, and
 * PerformanceWriter and PerformanceReader move the four fields in that order.
 */
using System;

internal class ModuleRecord
{
	private ulong fID = ulong.MaxValue;
	private readonly string fName;
	private readonly string fFileName;
	private readonly Guid fMVID;

	public static ModuleRecord CreateModule(string name, ulong id, string fileName, Guid mvid)
	{
		ModuleRecord mi = new ModuleRecord(name, id, fileName, mvid);
		return mi;
	}

	private ModuleRecord(string name, ulong id, string fileName, Guid mvid)
	{
		this.fName = name;
		this.fID = id;
		this.fFileName = fileName;
		this.fMVID = mvid;
	}

	public string GetName()
	{
		return this.fName;
	}

	public ulong GetModuleId()
	{
		return this.fID;
	}

	public string GetFileName()
	{
		return this.fFileName;
	}

	public Guid GetMvid()
	{
		return this.fMVID;
	}
}
