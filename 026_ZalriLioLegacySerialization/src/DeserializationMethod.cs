namespace ZalriLio.Legacy.Serialization
{
    /// <summary>
    /// Matches IZalriLioSerializable.Deserialize, so an object's own method can be passed to Read.
    /// </summary>
    public delegate bool DeserializationMethod(int versionId, ISerializeFormatter formatter);
}
