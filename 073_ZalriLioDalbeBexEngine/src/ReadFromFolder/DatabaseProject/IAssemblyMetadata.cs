/*
 * Read-only permission set, CLR name and owner of an assembly, as passed to
 * IDataToolsProject.AddAssembly.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject
{
    public interface IAssemblyMetadata
    {
        PermissionSet PermissionSet { get; }
        string CLRName { get; }
        string Owner { get; }
    }
}
