using System;
using ZalriLio.Legacy.Serialization;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>A snapshot file: a saved copy of a database's schema. It can't be deployed to.</summary>
    public partial class SnapshotSource : IDataSource
    {
        public SnapshotSource()
        {
        }

        public SnapshotSource(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; set; }

        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        public bool IsWriteable => false;

        /// <summary>The snapshot file must exist; the loader tells a missing file from an unreadable one.</summary>
        public bool IsValid => !string.IsNullOrEmpty(FileName) && System.IO.File.Exists(FileName);

        public bool IsDifferentSource(IDataSource newDataSource) =>
            !(newDataSource is SnapshotSource other) || !string.Equals(FileName, other.FileName, StringComparison.OrdinalIgnoreCase);

        public IDataSource Clone() => (SnapshotSource) MemberwiseClone();

        public int Version => 1;

        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.Write("FileName", FileName);
        }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            FileName = formatter.ReadString("FileName");
            return true;
        }
    }
}
