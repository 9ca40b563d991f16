/*
 * Same shape as IZalriLioSerializable.Serialize, so that method can be passed to Write.
 */
namespace ZalriLio.Legacy.Serialization
{
    public delegate void SerializationMethod(ISerializeFormatter formatter);
}
