using System;
using ZalriLio.Legacy.Serialization;
using ZalriLio.DalbeBex.Engine;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Model
{
    public class EmptyEngineDataSource : IDataSource, IZalriLioSerializable
    {
        /// <summary>
        /// Always reports a difference, so any new source counts as a change.
        /// </summary>
        public bool IsDifferentSource(IDataSource newDataSource) => true;

        public IDataSource Clone() => new EmptyEngineDataSource();

        public string ServerName
        {
            get => "";
            // Setters discard the value, and reads always return an empty string.
            set { }
        }

        public string DatabaseName
        {
            get => "";
            set { }
        }

        public bool IsWriteable => false;

        public bool IsValid => false;

        public string FurId => string.Empty;

        /// <summary>
        /// Succeeds only for version 1, matching Version below. Nothing is read from the formatter.
        /// </summary>
        public bool Deserialize(int versionId, ISerializeFormatter formatter) => versionId == 1;

        public void Serialize(ISerializeFormatter formatter)
        {
        }

        public int Version => 1;
    }
}
