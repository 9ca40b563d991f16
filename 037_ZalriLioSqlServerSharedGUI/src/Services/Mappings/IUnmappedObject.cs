/*
 * Holds a source and a target object that are not mapped together, with covariant T.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public interface IUnmappedObject<out TObject> : IHasSourceTarget
    {
        TObject Source { get; }
        TObject Target { get; }
    }
}
