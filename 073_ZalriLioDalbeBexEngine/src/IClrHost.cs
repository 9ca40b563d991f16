/// <summary>
/// Contract for objects that expose a CLR assembly along with a CLRObject flag.
/// </summary>
internal interface IClrHost
{
	ZalriLio.DalbeBex.Engine.ClrAssembly Assembly
	{
		get;
	}
	bool CLRObject
	{
		get;
	}
}
