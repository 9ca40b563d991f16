/*
 * Lets an object write itself to a formatter and read itself back by version.
 */
namespace ZalriLio.Legacy.Serialization
{
    public interface IZalriLioSerializable
    {
        bool Deserialize(int versionId, ISerializeFormatter formatter);
        void Serialize(ISerializeFormatter formatter);
        int Version { get; }
    }
}
