/*
 * Holds the definition of one materialized view as a mutable object that loaders fill through
 * internal setters and then freeze with MakeReadOnly. It owns three constraint collections,
 * created empty for each instance. They are exposed as concrete KeyedCollection properties and,
 * through explicit IHasConstraints members, as IKeyedCollection views of the same objects.
 * ParseRefreshMode turns refresh-mode text into an enum, and the Next setter normalizes its text
 * as it is stored.
 */
using System;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class MaterializedView : TableStoredObject, IMaterializedView
    {
        /// <summary>
        /// Readonly, so the collection handed out by IndexConstraints stays the one MakeReadOnly
        /// later walks; callers fill it in place rather than replacing it.
        /// </summary>
        private readonly DatabaseObjectCollection<IIndexConstraint> m_IndexConstraints = new DatabaseObjectCollection<IIndexConstraint>();
        private readonly DatabaseObjectCollection<IForeignKeyConstraint> m_FkConstraints = new DatabaseObjectCollection<IForeignKeyConstraint>();
        private readonly OrderedDatabaseObjectCollection<ICheckConstraint> m_CheckConstraints = new OrderedDatabaseObjectCollection<ICheckConstraint>();

        internal MaterializedView(string schema, string name, ILiveDatabase database)
            : base(schema, name, database)
        {
            // The in-memory settings start at Default, so a view whose loader never sets them
            // still carries a defined value for each of the four.
            InMemoryPriority = InMemoryPriority.Default;
            InMemoryDistribute = InMemoryDistribute.Default;
            InMemoryDuplicate = InMemoryDuplicate.Default;
            InMemoryMemCompress = InMemoryMemCompress.Default;
        }

        public string MasterOwner { get; internal set; }

        public string MasterName { get; internal set; }

        public string Query { get; internal set; }

        public KeyedCollection<IIndexConstraint> IndexConstraints
        {
            get
            {
                return m_IndexConstraints;
            }
        }

        public KeyedCollection<IForeignKeyConstraint> ForeignKeyConstraints
        {
            get { return m_FkConstraints; }
        }

        public KeyedCollection<ICheckConstraint> CheckConstraints
        {
            get { return m_CheckConstraints; }
        }

        /// <summary>
        /// The explicit interface members return the same instances as the public properties, so a
        /// change made through either is seen through both.
        /// </summary>
        IKeyedCollection<IIndexConstraint> IHasConstraints.IndexConstraints
        {
            get
            {
                return IndexConstraints;
            }
        }

        IKeyedCollection<IForeignKeyConstraint> IHasConstraints.ForeignKeyConstraints
        {
            get
            {
                return ForeignKeyConstraints;
            }
        }

        IKeyedCollection<ICheckConstraint> IHasConstraints.CheckConstraints
        {
            get
            {
                return CheckConstraints;
            }
        }

        public MaterializedViewBuildMode BuildMode { get; internal set; }

        public bool Updatable { get; internal set; }

        public bool RewriteEnabled { get; internal set; }

        public bool TrustedConstraints { get; internal set; }

        public bool WithReducedPrecisions { get; internal set; }

        public bool DefaultIndex { get; internal set; }

        public MaterializedViewRefreshMode RefreshMode { get; internal set; }

        public MaterializedViewRefreshMethod RefreshMethod { get; internal set; }

        public MaterializedViewRefreshKey RefreshKey { get; internal set; }

        public bool NotPrimary { get; internal set; }

        public string UnusableBefore { get; internal set; }

        public string UnusableBeginningWith { get; internal set; }

        public bool IsSegmentDeferred { get; internal set; }

        private string m_Next;

        public string Next
        {
            get
            {
                return this.m_Next;
            }

            internal set
            {
                // Null, or a value that trims to the literal text "null", is stored as an empty
                // string; anything else is stored trimmed. So "  SYSDATE + 1 " becomes "SYSDATE +
                // 1", and Next returns null only while the setter has never run.
                this.m_Next = (value == null || value.Trim() == "null") ? string.Empty : value.Trim();
            }
        }

        public string StartWith { get; internal set; }

        /// <summary>
        /// Matching is exact and case-sensitive. Any other input falls back to OnDemand, the same
        /// result as "DEMAND", including null, lower-case "commit" or an unknown word.
        /// </summary>
        internal static MaterializedViewRefreshMode ParseRefreshMode(string value)
        {
            switch (value)
            {
                case "DEMAND":
                    return MaterializedViewRefreshMode.OnDemand;
                case "COMMIT":
                    return MaterializedViewRefreshMode.OnCommit;
                case "NEVER":
                    return MaterializedViewRefreshMode.Never;
                default:
                    return MaterializedViewRefreshMode.OnDemand;
            }
        }

        public string EvaluationEdition { get; internal set; }

        /// <summary>
        /// Freezes the base object first, then each constraint. Each foreach casts every element to
        /// its concrete class, so a collection holding another implementation of the interface
        /// would throw InvalidCastException here.
        /// </summary>
        internal override void MakeReadOnly()
        {
            base.MakeReadOnly();

            foreach (IndexConstraint index in this.IndexConstraints)
            {
                index.MakeReadOnly();
            }

            foreach (ForeignKeyConstraint fk in this.ForeignKeyConstraints)
            {
                fk.MakeReadOnly();
            }

            foreach (CheckConstraint e in this.CheckConstraints)
            {
                e.MakeReadOnly();
            }
        }

        public bool Compression { get; internal set; }
        
        public bool CompressFor { get; internal set; }

        public bool InMemory { get; internal set; }

        public InMemoryMemCompress InMemoryMemCompress { get; internal set; }

        public InMemoryPriority InMemoryPriority { get; internal set; }

        public InMemoryDistribute InMemoryDistribute { get; internal set; }

        public InMemoryDuplicate InMemoryDuplicate { get; internal set; }

        public bool InMemoryWarning { get; internal set; }

        public string Iot { get; internal set; }
    }
}
