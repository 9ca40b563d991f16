/*
 * Reads a table collection from a snapshot, choosing a normal or file-table reader for each entry,
 * and keeps each table's reader object. Once the whole database exists, the two patch-up passes
 * hand it to those readers so each table can finish its own deserialization.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    internal class TablesFromSnapshot
    {
        /// <summary>
        /// Maps each deserialized table to the reader that built it, so per-table reader state
        /// outlives FromSnapshot and can be reached later by the patch-up passes.
        /// </summary>
        private readonly Dictionary<Table, TableFromSnapshot> m_TablesFromSnapshot = new Dictionary<Table, TableFromSnapshot>();

        public Tables FromSnapshot(NullableBinaryReader reader)
        {
            return SerializableCollection<Table>.ReadCollectionFromSnapshot
                (reader, DeserializeTable, (caseSensitive, count) => new Tables(caseSensitive, count), (list, item) => list.Add(item));
        }

        private Table DeserializeTable(NullableBinaryReader reader)
        {
            // At version 10.2 or later, each table is preceded by the TableType byte that
            // TablesToSnapshot writes. Older snapshots have no such byte and hold only normal
            // tables.
            if (reader.Version >= 10.2f)
            {
                var type = (TableType)reader.ReadByte();
                switch (type)
                {
                    case TableType.Normal: return TableFromSnapshot(reader);
                    case TableType.FileTable: return FileTableFromSnapshot(reader);
                    // An unknown type byte means the stream is not in the expected layout, so
                    // reading stops rather than misreading the bytes that follow.
                    default: throw new ArgumentOutOfRangeException();
                }
            }

            return TableFromSnapshot(reader);
        }

        private Table TableFromSnapshot(NullableBinaryReader reader)
        {
            var tableFromSnapshot = new TableFromSnapshot();
            var table = tableFromSnapshot.FromSnapshot(reader);

            m_TablesFromSnapshot.Add(table, tableFromSnapshot);
            return table;
        }

        private FileTable FileTableFromSnapshot(NullableBinaryReader reader)
        {
            var fileTableFromSnapshot = new FileTableFromSnapshot();
            var fileTable = fileTableFromSnapshot.FTFromSnapshot(reader);

            m_TablesFromSnapshot.Add(fileTable, fileTableFromSnapshot);
            return fileTable;
        }

        internal void PatchUpAfterDeserialization(Database database)
        {
            // Call this only after FromSnapshot has filled the map, because tables not yet read
            // get no patch-up.
            foreach (var pair in m_TablesFromSnapshot)
            {
                pair.Value.PatchUpAfterDeserialization(database);
            }
        }

        internal void PatchUpAfterDeserialization2(Database database)
        {
            foreach (var pair in m_TablesFromSnapshot)
            {
                pair.Value.PatchUpAfterDeserialization2(database);
            }
        }
    }
}
