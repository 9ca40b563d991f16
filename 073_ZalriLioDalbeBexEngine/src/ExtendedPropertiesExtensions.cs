/*
 * Forwards post-deserialization patching of extended properties to their
 * IPatchUpAfterDeserialization implementation, passing the given database.
 */
namespace ZalriLio.DalbeBex.Engine
{
    internal static class ExtendedPropertiesExtensions
    {
        public static void PatchUpAfterDeserialization(this ExtendedProperties extendedProperties, Database database)
        {
            ((IPatchUpAfterDeserialization)extendedProperties).PatchUpAfterDeserialization(database);
        }
    }
}
