using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A file of a CLR assembly: its name, and the id of its bytes in the database's assembly
    /// store (assembly ID in the upper 32 bits, file number in the lower).
    /// </summary>
    public sealed class ClrFile : IPatchUpAfterDeserialization, Deployment.SyncScriptGeneration.ICanExistenceCheck
    {
        internal ClrFile()
        {
        }

        internal ClrFile(NullableBinaryReader reader)
        {
            Name = reader.ReadString();
            BlobID = reader.ReadUInt64();
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(Name);
            writer.Write(BlobID);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
        }

        public string Name { get; internal set; }

        internal ulong BlobID { get; set; }

        public Database Database { get; internal set; }

        public ScriptSource ScriptSource { get; internal set; }

        /// <summary>
        /// The file's bytes, or null when the store does not hold them.
        /// </summary>
        public byte[] Contents
        {
            get { return Database == null || Database.AssemblyData == null ? null : Database.AssemblyData.GetBlobBytes(BlobID); }
        }
    }
}
