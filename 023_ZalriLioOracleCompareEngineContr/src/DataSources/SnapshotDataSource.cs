/*
 * Data source backed by a snapshot file. Its database identifier is looked up through
 * DatabaseSnapshot whenever the file name is set.
 */
using System;
using System.Runtime.Serialization;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.DataSources
{
    [Serializable]
    public sealed class SnapshotDataSource : DataSource, ISnapshotDataSource
    {
        private IDatabaseIdentifier m_Identifier;

        public SnapshotDataSource()
        {
        }

        /// <summary>
        ///  The kind of input.
        /// </summary>
        public override DataSourceType DataSourceType
        {
            get
            {
				return DataSourceType.Snapshot;
            }
        }

        /// <summary>
        ///  The identifier of the database held in the snapshot.
        /// </summary>
        public override IDatabaseIdentifier GetDatabaseIdentifier()
        {
            // Null until Filename is first set.
            return m_Identifier;
        }


        private string m_Filename = "";

        public string Filename
        {
            get { return m_Filename; }
            set
            {
                // A non-empty name that resolves keeps the identifier found. A failed lookup,
                // including one through an unassigned delegate, falls through to Unknown. Both of
                // those paths set IsDirty in finally, but an empty or null name sets Unknown
                // without marking the source dirty.
                m_Filename = value;
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        m_Identifier = DatabaseSnapshot.GetDatabaseIdentifier(value);
                        return;
                    }
                    catch { }
                    finally
                    {
                        IsDirty = true;
                    }
                }
                m_Identifier = DatabaseIdentifierManual.Unknown;
            }
        }

        private SnapshotDataSource(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            // Assigning through the property runs the identifier lookup again on load.
            Filename = info.GetString("filename") ?? "";
        }

        protected override void GetObjectData(
            SerializationInfo info)
        {
            base.GetObjectData(info);

            info.AddValue("filename", Filename);
        }
    }
}
