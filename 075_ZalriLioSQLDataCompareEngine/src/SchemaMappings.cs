/*
 * Pairs the schemas of two databases and, as each owner pair is joined, builds the table mappings
 * and, when enabled, the indexed-view mappings kept in the nested TableMappings. CreateMappings
 * records both databases, clears earlier results and runs the base mapping pass with a flag set,
 * so Join knows it is part of a full rebuild. ShouldInclude keeps only schemas that own a table or
 * view. Afterwards, table mappings that backups or script folders cannot serve are excluded with a
 * warning message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine;


namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// helper class
    /// </summary>
    public class SchemaMappings
        : DataCompareMappings<Mapping<IOwner>, IOwner>
    {
        /// <summary>
        /// Databases of the current comparison; Join reads their tables and views, so
        /// CreateMappings or a copy constructor must set them first.
        /// </summary>
        private IDatabase m_db1;
        private IDatabase m_db2;
        /// <summary>
        /// True only while CreateMappings runs; it suppresses the splitting of existing table pairs
        /// in Join and is passed to CreateMappingsInternal.
        /// </summary>
        private bool m_bCreateMappingsCall;
        private readonly TableMappings m_TableMappings = new TableMappings();

        public TableMappings TableMappings { get { return m_TableMappings; }}

        /// <summary>
        /// Copies the mappings and reuses the source's databases.
        /// </summary>
        public SchemaMappings(SchemaMappings schemaMappings) : this(schemaMappings, schemaMappings.m_db1, schemaMappings.m_db2) { }

        public SchemaMappings(SchemaMappings schemaMappings, IDatabase db1, IDatabase db2) : base(schemaMappings)
        {
            m_db1 = db1;
            m_db2 = db2;
            // Table mappings are built from the source's rather than left new.
            m_TableMappings = new TableMappings(schemaMappings.m_TableMappings);
        }

        public SchemaMappings() : base(PrepareString)
        {
            // Starts with default options; the databases stay null until CreateMappings.
            Options = new EngineDataCompareOptions();
        }

        /// <summary>
        /// Collects owners before clearing, and sets the flag only around the base pass, so Joins
        /// triggered by it rebuild table mappings from scratch.
        /// </summary>
        public void CreateMappings(IDatabase db1, IDatabase db2)
        {
            m_db1 = db1;
            m_db2 = db2;
            // Script index preparation runs only when both databases are present.
            if (m_db1 != null && m_db2 != null)
                m_TableMappings.PrepareScriptIndexes(m_db1, m_db2);

            var owners1 = Owners(db1);
            var owners2 = Owners(db2);
            Clear();
            m_TableMappings.Clear();
            m_bCreateMappingsCall = true;
            base.CreateMappings(owners1, owners2, null, true);
            // Exclusions run after all owners are joined, since they walk the finished table
            // mappings.
            ExcludeUnSupportedItems(m_TableMappings);
            m_bCreateMappingsCall = false;
        }

        private void ExcludeUnSupportedItems(TableMappings mappings)
        {
            ExcludeMOTFromBackupsComparisons(mappings);
            ExcludeViewsFromNonLiveComparisons(mappings);
            mappings.ExcludeGeneratedAlwaysFromTemporalTables();
        }

        /// <summary>
        /// A missing database counts as live, so it never triggers the backup or script-folder
        /// exclusions.
        /// </summary>
        private DatabaseSource DatabaseSource1 => m_db1?.DatabaseSource ?? DatabaseSource.LiveDatabase;

        private DatabaseSource DatabaseSource2 => m_db2?.DatabaseSource ?? DatabaseSource.LiveDatabase;

        /// <summary>
        /// When either side is a backup, any table mapping with a memory-optimized table on either
        /// side is excluded with a warning naming those tables; e.g. dbo.Orders memory-optimized on
        /// both sides is named once.
        /// </summary>
        private void ExcludeMOTFromBackupsComparisons(TableMappings mappings)
        {
            if (DatabaseSource1 == DatabaseSource.Backup || DatabaseSource2 == DatabaseSource.Backup)
            {
                foreach (var mapping in mappings)
                {
                    var table1 = mapping.Obj1 as Table;
                    var table2 = mapping.Obj2 as Table;
                    var tablesNamesExcluded = new List<string>();

                    if (table1 != null && table1.IsMemoryOptimized)
                    {
                        mapping.Include = false;
                        tablesNamesExcluded.Add(table1.FullyQualifiedName);
                    }
                    if (table2 != null && table2.IsMemoryOptimized)
                    {
                        mapping.Include = false;
                        if (!tablesNamesExcluded.Contains(table2.FullyQualifiedName))
                            tablesNamesExcluded.Add(table2.FullyQualifiedName);
                    }
                    if (tablesNamesExcluded.Any())
                    {
                        var message = string.Format("Excluded {0} because data from memory optimized tables is not supported in backups", string.Join(",", tablesNamesExcluded.ToArray()));
                        mapping.Messages.Add(new Message("exclude", "Column mapping excluded", (IDatabaseObject)mapping.Obj1, WarningSeverity.Warning, message, table1?.FullyQualifiedName, table2?.FullyQualifiedName));
                    }
                }
            }
        }

        /// <summary>
        /// Views are excluded when either side is a backup or a script folder; the message names
        /// the side-one view when present, else the side-two view.
        /// </summary>
        private void ExcludeViewsFromNonLiveComparisons(TableMappings mappings)
        {
            if (DatabaseSource1 == DatabaseSource.Backup || DatabaseSource2 == DatabaseSource.Backup
                || DatabaseSource1 == DatabaseSource.ScriptFolder || DatabaseSource2 == DatabaseSource.ScriptFolder)
            {
                foreach (var mapping in mappings)
                {
                    if (mapping.Obj1 is View || mapping.Obj2 is View)
                    {
                        mapping.Include = false;
                        string message = string.Format("Excluded {0} because Views from non-live comparisons are ignored.",
                            (mapping.Obj1 is View ? ((View)mapping.Obj1).FullyQualifiedName : ((View)mapping.Obj2).FullyQualifiedName));
                        mapping.Messages.Add(new Message("exclude", "Column mapping excluded", (IDatabaseObject)mapping.Obj1, WarningSeverity.Warning, message, mapping.Obj1?.FullyQualifiedName, mapping.Obj2?.FullyQualifiedName));
                    }
                }
            }
        }

        /// <summary>
        /// Only schemas are collected, case sensitivity follows the database, and a null database
        /// yields null for that side.
        /// </summary>
        private Members Owners(IDatabase db)
        {
            Members collection = null;
            if (db != null)
            {
                collection = new Members(db.CaseSensitive);
                foreach (Schema s in db.Schemas)
                    collection.Add(s);
            }
            return collection;
        }

        /// <summary>
        /// The system schemas sys and INFORMATION_SCHEMA are rejected by exact, case-sensitive
        /// name. Otherwise the owner is kept only if some table or view in its database has the
        /// same owner after PrepareString normalization; e.g. with IgnoreCase, schema Sales is kept
        /// for a table owned by sales.
        /// </summary>
        protected override bool ShouldInclude(IOwner obj1, IOwner obj2, object extra)
        {
            var schema1 = obj1 as Schema;
            if (schema1 != null)
            {
                if (schema1.Name.Equals("sys") || schema1.Name.Equals("INFORMATION_SCHEMA"))
                    return false;
            }
            var schema2 = obj2 as Schema;
            if (schema2 != null)
            {
                if (schema2.Name.Equals("sys") || schema2.Name.Equals("INFORMATION_SCHEMA"))
                    return false;
            }

            IDatabase db = null;
            string fqs = null;
            if (obj1 != null)
            {
                db = m_db1;
                fqs = obj1.Name;
            }
            // When both sides are given, side two decides the database and the name.
            if (obj2 != null)
            {
                db = m_db2;
                fqs = obj2.Name;
            }
            fqs = EngineDataCompareOptions.PrepareString(Options.MappingOptions, fqs);
            foreach (var table in db.Tables)
            {
                var tableOwner = EngineDataCompareOptions.PrepareString(Options.MappingOptions, table.Owner);
                if (tableOwner.Equals(fqs))
                    return true;
            }
            foreach (var view in db.Views)
            {
                var viewOwner = EngineDataCompareOptions.PrepareString(Options.MappingOptions, view.Owner);
                if (viewOwner.Equals(fqs))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts only Schema, User or Role owners, with at least one side set. Every call also
        /// builds table mappings for the owner, passing the owner names as extra with an empty
        /// string for a missing side.
        /// </summary>
        public override Mapping<IOwner> Join(IOwner obj1, IOwner obj2)
        {
            if ((obj1 != null && !(obj1 is Schema) && !(obj1 is User) && !(obj1 is Role)) || obj2 != null && !(obj2 is Schema) && !(obj2 is User) && !(obj2 is Role) || obj1 == null && obj2 == null)
                throw new ArgumentException("SchemaMappings.Join must called with Schema, User or Role as arguments.");
            var ownerMapping = new Mapping<IOwner>(obj1, obj2);

            // Table mappings use the same options object as this collection.
            m_TableMappings.Options = Options;
            if (obj2 == null)
            {
                m_TableMappings.CreateMappingsInternal(m_db1.Tables, null, new[] { ownerMapping.Obj1.Name, "" }, false);
                if ((Options.MappingOptions & MappingOptions.IncludeIndexedViews) == MappingOptions.IncludeIndexedViews)
                    m_TableMappings.CreateMappingsInternal(m_db1.Views, null, new[] { ownerMapping.Obj1.Name, "" }, false);

                // Only an owner present on side one alone can be included by option.
                if ((Options.MappingOptions & MappingOptions.MissingFrom2AsInclude) == MappingOptions.MissingFrom2AsInclude)
                    ownerMapping.Include = true;
            }
            else if (obj1 == null)
            {
                m_TableMappings.CreateMappingsInternal(null, m_db2.Tables, new[] { "", ownerMapping.Obj2.Name }, false);
                if ((Options.MappingOptions & MappingOptions.IncludeIndexedViews) == MappingOptions.IncludeIndexedViews)
                    m_TableMappings.CreateMappingsInternal(null, m_db2.Views, new[] { "", ownerMapping.Obj2.Name }, false);

                if (false)
                    ownerMapping.Include = true;
            }
            else
            {
                object extra = new[] { ownerMapping.Obj1.Name, ownerMapping.Obj2.Name };
                // Outside a full rebuild, existing table and view pairs accepted for this owner
                // pair are split before remapping, so the new owner pairing replaces them.
                if (!m_bCreateMappingsCall && m_TableMappings.Count > 0)
                {
                    foreach (var t in m_db1.Tables)
                    {
                        var include = m_TableMappings.ShouldIncludeInternal(t, null, extra);
                        if (include)
                        {
                            var table = m_TableMappings.FromOne(t.FullyQualifiedName);
                            if (table != null && table.Obj2 != null)
                                m_TableMappings.Split(table);
                        }
                    }
                    foreach (var t in m_db2.Tables)
                    {
                        var inc = m_TableMappings.ShouldIncludeInternal(null, t, extra);
                        if (inc)
                        {
                            var table = m_TableMappings.FromTwo(t.FullyQualifiedName);
                            if (table != null && table.Obj1 != null)
                                m_TableMappings.Split(table);
                        }
                    }

                    if ((Options.MappingOptions & MappingOptions.IncludeIndexedViews) == MappingOptions.IncludeIndexedViews)
                    {
                        foreach (var t in m_db1.Views)
                        {
                            var inc = m_TableMappings.ShouldIncludeInternal(t, null, extra);
                            if (inc)
                            {
                                var view = m_TableMappings.FromOne(t.FullyQualifiedName);
                                if (view != null && view.Obj2 != null)
                                    m_TableMappings.Split(view);
                            }
                        }
                        foreach (var t in m_db2.Views)
                        {
                            var inc = m_TableMappings.ShouldIncludeInternal(null, t, extra);
                            if (inc)
                            {
                                var view = m_TableMappings.FromTwo(t.FullyQualifiedName);
                                if (view != null && view.Obj1 != null)
                                    m_TableMappings.Split(view);
                            }
                        }
                    }
                }
                // The flag tells the table mappings whether this call is part of a full rebuild.
                m_TableMappings.CreateMappingsInternal(m_db1.Tables, m_db2.Tables, extra, m_bCreateMappingsCall);

                if ((Options.MappingOptions & MappingOptions.IncludeIndexedViews) == MappingOptions.IncludeIndexedViews)
                    m_TableMappings.CreateMappingsInternal(m_db1.Views, m_db2.Views, extra, m_bCreateMappingsCall);
            }
            Add(ownerMapping);
            return ownerMapping;
        }
    }
}
