namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Collection of <see cref="Sequence"/> objects
    /// </summary>
    public sealed class Sequences : SerializableDatabaseObjectCollection<Sequence>, IPatchUpAfterDeserialization
    {
        internal Sequences(NullableBinaryReader reader) : base(reader) { }

        internal Sequences(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override void SerializeItem(Sequence value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override Sequence DeserializeItem(NullableBinaryReader reader)
        {
            return new Sequence(reader);
        }

        /// <summary>
        /// Each item is patched before the collection rebuilds its keys.
        /// </summary>
        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            foreach (var value in this)
                value.PatchUpAfterDeserialization(database);
            PatchUpAfterDeserialization();
        }
    }
}
