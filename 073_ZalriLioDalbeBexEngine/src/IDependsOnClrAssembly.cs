namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A module or type implemented in a CLR assembly of the database.
    /// </summary>
    public interface IDependsOnClrAssembly
    {
        bool CLRObject { get; }
        ClrAssembly Assembly { get; }
    }
}
