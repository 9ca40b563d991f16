/*
 * Pairs a source owner name with a target owner name as a one-to-one mapping; both are fixed once
 * constructed.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public class MappedOwner : IMappedObject<string>
    {
        public MappedOwner(string source, string target)
        {
            Source = source;
            Target = target;
        }

        public string Source { get; }
        public string Target { get; }
        public ObjectMappingType ObjectMappingType
        {
            get { return ObjectMappingType.OneToOne; }
        }
    }
}
