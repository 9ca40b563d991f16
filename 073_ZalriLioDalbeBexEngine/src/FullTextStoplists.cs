using ZalriLio.DalbeBex.Engine.Registration;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Collection of <see cref="FullTextStoplist"/> objects
    /// </summary>
    public sealed class FullTextStoplists : SerializableDatabaseObjectCollection<FullTextStoplist>, IPatchUpAfterDeserialization
    {
        internal FullTextStoplists(NullableBinaryReader reader) : base(reader) { }

        internal FullTextStoplists(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override void SerializeItem(FullTextStoplist value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override FullTextStoplist DeserializeItem(NullableBinaryReader reader)
        {
            return new FullTextStoplist(reader);
        }

        /// <summary>
        /// Each stoplist is patched with the system stoplist of the database's server version
        /// (a stoplist copied from it keeps only its changes in the snapshot), before the
        /// collection rebuilds its keys.
        /// </summary>
        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            var systemStoplist = SystemStoplistProvider.GetSystemStoplist(database.ServerVersionNumber);
            foreach (var value in this)
                value.PatchUpAfterDeserialization(database, systemStoplist);
            PatchUpAfterDeserialization();
        }
    }
}
