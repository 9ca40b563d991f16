/*
 * Describes one materialized view log, filled through internal setters after construction. The
 * nullable flags keep "not set" distinct from false, the purge strings start empty rather than
 * null, and Columns starts as an empty ColumnCollection.
 */
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class MaterializedViewLog : TableStoredObject, IMaterializedViewLog
    {
        internal MaterializedViewLog(string schema, string name, ILiveDatabase database)
            : base(schema, name, database)
        {
            this.PurgeStart = string.Empty;
            this.PurgeInterval = string.Empty;
        }

        public KeyedCollection<IColumn> Columns { get; internal set; } = new ColumnCollection();

        public bool? PrimaryKey { get; internal set; }

        public bool? ObjectID { get; internal set; }

        public bool? RowID { get; internal set; }

        public bool? Sequence { get; internal set; }

        public bool? CommitScn { get; internal set; }

        public bool? IncludeNewValues { get; internal set; }

        public RefreshMode RefreshMode { get; internal set; }

        public string RefreshModeStagingLog { get; internal set; }

        public bool PurgeAsync { get; internal set; }

        public bool PurgeDeferred { get; internal set; }

        public string PurgeStart { get; internal set; }

        public string PurgeInterval { get; internal set; }

        /// <summary>
        /// Hides the inherited Storage behind a property typed as IDatabaseObjectStorage that reads
        /// and writes the same base value, so both names see one storage object.
        /// </summary>
        public new IDatabaseObjectStorage Storage
        {
            get { return base.Storage; }
            internal set { base.Storage = value; }
        }
    }
}
