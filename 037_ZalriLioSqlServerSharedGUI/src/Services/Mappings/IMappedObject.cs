/*
 * Pairs a source and a target object with a mapping type: one-to-one, full or partial.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public enum ObjectMappingType
    {
        OneToOne,
        Full,
        Partial
    }

    public interface IMappedObject<TObject>
    {
        TObject Source { get; }

        ObjectMappingType ObjectMappingType { get; }

        TObject Target { get; }
    }
}
