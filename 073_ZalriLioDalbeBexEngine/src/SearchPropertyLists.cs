namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Collection of <see cref="SearchPropertyList"/> objects
    /// </summary>
    public sealed class SearchPropertyLists : SerializableDatabaseObjectCollection<SearchPropertyList>, IPatchUpAfterDeserialization
    {
        internal SearchPropertyLists(NullableBinaryReader reader) : base(reader) { }

        internal SearchPropertyLists(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override void SerializeItem(SearchPropertyList value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override SearchPropertyList DeserializeItem(NullableBinaryReader reader)
        {
            return new SearchPropertyList(reader);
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
