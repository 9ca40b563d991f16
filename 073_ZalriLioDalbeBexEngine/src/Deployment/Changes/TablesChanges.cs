/*
 * Collects table work: tables to rebuild, double-rebuild, create, drop and rename in Tables
 * collections built with the caseSensitive flag, per-table modifications as a TableChange list,
 * and two dictionaries pairing tables and fields. The IDatabaseObjectChanges<Table> getters return
 * the drop, create and rebuild sets and the table dictionary as live instances, so generic code
 * and direct property use share the same state.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class TablesChanges : IDatabaseObjectChanges<Table>
    {
        public TablesChanges(bool caseSensitive)
        {
            TablesToRebuild = new Tables(caseSensitive);
            TablesToDoubleRebuild = new Tables(caseSensitive);
            TablesToModify = new List<TableChange>();
            TablesToCreate = new Tables(caseSensitive);
            TablesToDrop = new Tables(caseSensitive);
            TablesToRename = new Tables(caseSensitive);

            TableTargets = new Dictionary<Table, Table>();
            ModifiedFieldTargets = new Dictionary<IField, IField>();
        }

        public Tables TablesToRebuild { get; private set; }
        public Tables TablesToDoubleRebuild { get; private set; }
        public List<TableChange> TablesToModify { get; private set; }
        public Tables TablesToCreate { get; private set; }
        public Tables TablesToDrop { get; private set; }
        public Tables TablesToRename { get; private set; }

        public Dictionary<Table, Table> TableTargets { get; private set; }
        /// <summary>
        /// Keyed by the IField interface, so any field type can be paired; no comparer is passed.
        /// </summary>
        public Dictionary<IField, IField> ModifiedFieldTargets { get; private set; }

        public KeyedCollection<Table> GetObjectsToDrop()
        {
            return TablesToDrop;
        }

        public KeyedCollection<Table> GetObjectsToCreate()
        {
            return TablesToCreate;
        }

        /// <summary>
        /// Returns TablesToRebuild alone; tables in TablesToDoubleRebuild are not included.
        /// </summary>
        public KeyedCollection<Table> GetObjectsToRebuild()
        {
            return TablesToRebuild;
        }

        public Dictionary<Table, Table> GetTargets()
        {
            return TableTargets;
        }
    }
}
