/*
 * Holds everything read for one table: its constraint and setting collections, in-memory and
 * partition options, and optional external-table details. External details live in one
 * ExternalInformation holder that stays null until a setter gets a non-empty value. The
 * TableOrganization override checks the access driver in that holder before falling back to the
 * storage. Collections are created with the table and exposed two ways: as concrete types for
 * filling, and as IKeyedCollection through ITable and IHasConstraints. MakeReadOnly freezes
 * storage, the external locations and the index, foreign key and check constraints.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Table : TableStoredObject, ITable
    {
                internal Table(
            string schema,
            string name,
            ILiveDatabase database)
            : base(schema, name, database)
        {
            // These start explicitly at their Default members, so a table read without these
            // settings reports Default for each.
            InMemoryPriority = InMemoryPriority.Default;
            InMemoryDistribute = InMemoryDistribute.Default;
            InMemoryDuplicate = InMemoryDuplicate.Default;
            InMemoryMemCompress = InMemoryMemCompress.Default;
            PartitionIndexing = PartitionIndexing.Default;
        }

        public override TableOrganization TableOrganization
        {
            get
            {
                        // Any non-empty access driver makes the table External, whatever its
                        // storage. A null or empty driver, which the setter stores once the
                        // holder exists, leaves the organization to the storage.
                        if (!string.IsNullOrEmpty(ExternalAccessDriver))
                {
                    return TableOrganization.External;
                }

                        return base.TableOrganization;
            }
        }

        #region Constraints

                /// <summary>
                /// Ordered collections for index, foreign key and check constraints; the
                /// IHasConstraints members below return these same instances.
                /// </summary>
                private readonly OrderedDatabaseObjectCollection<IIndexConstraint> m_IndexConstraints =
            new OrderedDatabaseObjectCollection<IIndexConstraint>();

        public OrderedDatabaseObjectCollection<IIndexConstraint> IndexConstraints
        {
            get { return m_IndexConstraints; }
        }

        private readonly OrderedDatabaseObjectCollection<IForeignKeyConstraint> m_FkConstraints =
            new OrderedDatabaseObjectCollection<IForeignKeyConstraint>();

        public OrderedDatabaseObjectCollection<IForeignKeyConstraint> ForeignKeyConstraints
        {
            get { return m_FkConstraints; }
        }

        private readonly OrderedDatabaseObjectCollection<ICheckConstraint> m_CheckConstraints =
            new OrderedDatabaseObjectCollection<ICheckConstraint>();

        public OrderedDatabaseObjectCollection<ICheckConstraint> CheckConstraints
        {
            get { return m_CheckConstraints; }
        }

        /// <summary>
        /// Ref constraints use a ColumnPropertyCollection instead and are exposed through
        /// ITable.RefConstraints rather than IHasConstraints.
        /// </summary>
        private readonly ColumnPropertyCollection<IRefConstraint> m_RefConstraints = new ColumnPropertyCollection<IRefConstraint>();

        public ColumnPropertyCollection<IRefConstraint> RefConstraints
        {
            get { return m_RefConstraints; }
        }
        #endregion

        #region Table settings

        /// <summary>
        /// Supplemental log groups, ILM policies, periods and nested tables are unordered
        /// DatabaseObjectCollections, created with the table so adding to them needs no null check.
        /// </summary>
        public DatabaseObjectCollection<ILogGroup> SupplementalLogGroups
        {
            get { return m_SupplementalLogGroups; }
        }
        private readonly DatabaseObjectCollection<ILogGroup> m_SupplementalLogGroups =
            new DatabaseObjectCollection<ILogGroup>();

        public DatabaseObjectCollection<IIlmPolicy> IlmPolicies
        {
            get { return m_IlmPolicies; }
        }
        private readonly DatabaseObjectCollection<IIlmPolicy> m_IlmPolicies =
            new DatabaseObjectCollection<IIlmPolicy>();

        public DatabaseObjectCollection<IPeriodFor> PeriodFors
        {
            get { return m_PeriodFors; }
        }
        private readonly DatabaseObjectCollection<IPeriodFor> m_PeriodFors =
            new DatabaseObjectCollection<IPeriodFor>();

        public DatabaseObjectCollection<INestedTable> NestedTables
        {
            get { return m_NestedTables; }
        }
        private readonly DatabaseObjectCollection<INestedTable> m_NestedTables =
            new DatabaseObjectCollection<INestedTable>();
        #endregion

        /// <summary>
        /// Has no default; it stays null unless set internally.
        /// </summary>
        public IClustering Clustering { get; internal set; }

        public IExternalInformation ExternalInformation
        {
            get { return m_ExternalValues; }
        }
        /// <summary>
        /// Null until one of the External* setters receives a non-empty or non-null value;
        /// ExternalInformation then returns this same holder.
        /// </summary>
        private ExternalInformation m_ExternalValues;

        /// <summary>
        /// StaticData hands out the backing list itself, so callers add rows to it directly, and
        /// MakeReadOnly does not wrap it.
        /// </summary>
        public List<string> StaticData { get { return m_CellResults; } }
        private readonly List<string> m_CellResults = new List<string>();

        public bool RowMovement { get; internal set; }
        public bool Temporary { get; internal set; }
        /// <summary>
        /// Nullable, so null means no duration was read, distinct from every enum member.
        /// </summary>
        public TemporaryDataDuration? TemporaryDataDuration { get; internal set; }
        public bool TableLock { get; internal set; }
        public bool Readonly { get; internal set; }
        public bool RowArchival { get; internal set; }
        public bool InMemory { get; internal set; }
        public InMemoryMemCompress InMemoryMemCompress { get; internal set; }
        public InMemoryPriority InMemoryPriority { get; internal set; }
        public InMemoryDistribute InMemoryDistribute { get; internal set; }
        public InMemoryDuplicate InMemoryDuplicate { get; internal set; }
        public bool InMemoryWarning { get; internal set; }
        /// <summary>
        /// Unlike the internal setters above, these three are publicly settable.
        /// </summary>
        public PartitionIndexing PartitionIndexing { get; set; }
        public bool IsSegmentDeferred { get; set; }
        public bool UsedAsPrebuilt { get; set; }

        #region ExternalInformation

        /// <summary>
        /// Creates the holder only when validValue is true, then reports whether a holder now
        /// exists. Example: a fresh table given ExternalDefaultDirectory = "" gets false, so
        /// nothing is stored and ExternalInformation stays null. Once any non-empty external value
        /// has created the holder, later null or empty values get true and overwrite the stored
        /// field.
        /// </summary>
        private bool CheckExternalValuesExists(bool validValue)
        {
            if (m_ExternalValues == null && validValue)
            {
                m_ExternalValues = new ExternalInformation();
            }

            return (m_ExternalValues != null);
        }

        public string ExternalAccessDriver
        {
            // Reads fall back to null while no holder exists.
            get => m_ExternalValues == null ? null : m_ExternalValues.ExternalAccessDriver;
            set
            {
                if (CheckExternalValuesExists(!string.IsNullOrEmpty(value)))
                {
                    m_ExternalValues.ExternalAccessDriver = value;
                }
            }
        }

        public string ExternalDefaultDirectory
        {
            get => m_ExternalValues == null ? null : m_ExternalValues.ExternalDefaultDirectory;
            set
            {
                if (CheckExternalValuesExists(!string.IsNullOrEmpty(value)))
                {
                    m_ExternalValues.ExternalDefaultDirectory = value;
                }
            }
        }

        public string ExternalAccessParameters
        {
            get => m_ExternalValues == null ? null : m_ExternalValues.ExternalAccessParameters;
            set
            {
                if (CheckExternalValuesExists(!string.IsNullOrEmpty(value)))
                {
                    m_ExternalValues.ExternalAccessParameters = value;
                }
            }
        }

        /// <summary>
        /// A non-null dictionary, even an empty one, creates the holder; null is stored only if the
        /// holder already exists.
        /// </summary>
        public IDictionary<string, string> ExternalLocations
        {
            get => m_ExternalValues == null ? null : m_ExternalValues.ExternalLocations;
            set
            {
                if (CheckExternalValuesExists(value != null))
                {
                    m_ExternalValues.ExternalLocations = value;
                }
            }
        }

        /// <summary>
        /// Creates the holder only for a value with HasValue; setting null on a fresh table is a
        /// no-op.
        /// </summary>
        public decimal? ExternalRejectLimit
        {
            get => m_ExternalValues == null ? null : m_ExternalValues.ExternalRejectLimit;
            set
            {
                if (CheckExternalValuesExists(value.HasValue))
                {
                    m_ExternalValues.ExternalRejectLimit = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// These explicit interface members return the same concrete collections, typed as
        /// IKeyedCollection.
        /// </summary>
        IKeyedCollection<IIndexConstraint> IHasConstraints.IndexConstraints
        {
            get { return this.IndexConstraints; }
        }
        IKeyedCollection<IForeignKeyConstraint> IHasConstraints.ForeignKeyConstraints
        {
            get { return this.ForeignKeyConstraints; }
        }
        IKeyedCollection<ICheckConstraint> IHasConstraints.CheckConstraints
        {
            get { return this.CheckConstraints; }
        }
        IKeyedCollection<ILogGroup> ITable.SupplementalLogGroups { get { return this.SupplementalLogGroups; } }
        IKeyedCollection<IRefConstraint> ITable.RefConstraints { get { return this.RefConstraints; } }
        IKeyedCollection<IIlmPolicy> ITable.IlmPolicies { get { return this.IlmPolicies; } }
        IKeyedCollection<IPeriodFor> ITable.PeriodFors { get { return this.PeriodFors; } }
        IKeyedCollection<INestedTable> ITable.NestedTables { get { return this.NestedTables; } }

        IClustering ITable.Clustering
        {
            get
            {
                return this.Clustering;
            }
        }

        /// <summary>
        /// The base call freezes storage first. The external locations are rewrapped through the
        /// ExternalLocations setter, which stores the wrapper because the value is non-null and the
        /// holder exists.
        /// </summary>
        internal override void MakeReadOnly()
        {
            base.MakeReadOnly();
            if (this.ExternalLocations != null)
            {
                this.ExternalLocations = new ReadOnlyDictionaryWrapper<string, string>(this.ExternalLocations);
            }

            // Each element is cast to its concrete constraint class in the foreach. The
            // collections must therefore hold IndexConstraint, ForeignKeyConstraint and
            // CheckConstraint instances, or the loop throws InvalidCastException.
            foreach (IndexConstraint index in this.IndexConstraints)
                index.MakeReadOnly();
            foreach (ForeignKeyConstraint fk in this.ForeignKeyConstraints)
                fk.MakeReadOnly();
            foreach (CheckConstraint check in this.CheckConstraints)
                check.MakeReadOnly();
        }
    }
}
