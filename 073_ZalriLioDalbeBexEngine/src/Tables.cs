using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;
using TableFromSnapshot = ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot.TableFromSnapshot;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Keeps a second index from id to table beside the name-keyed collection; every add and remove
    /// must update both so GetTableFromID matches the name lookup.
    /// </summary>
    public sealed class Tables : DatabaseObjectCollection<Table>
    {
        private readonly Dictionary<int, Table> m_IDList;

        internal Tables(bool caseSensitive)
            : base(caseSensitive) {
            m_IDList = new Dictionary<int, Table>();
        }

        internal Tables(bool caseSensitive, int count)
            : base(caseSensitive, count) {
            m_IDList = new Dictionary<int, Table>(count);
        }

        public override void Add(Table value) {
            // Dictionary.Add throws on a duplicate SysobjectID, and it runs before base.Add, so a
            // duplicate id leaves the name collection unchanged.
            m_IDList.Add(value.SysobjectID, value);
            base.Add(value);
        }

        internal override void Remove(string key) {
            Table table = this[key];
            if (table != null) {
                // The id index is cleared using ID, while Add keys it by SysobjectID; the two
                // values must agree for the entry to be removed.
                m_IDList.Remove(table.ID);
            }
            base.Remove(key);
        }

        internal override void RemoveAll(ICollection<Table> toRemove)
        {
            // Clears the named entries first, then the id entries for every table in toRemove,
            // whether or not it was present.
            base.RemoveAll(toRemove);
            foreach (var table in toRemove)
            {
                m_IDList.Remove(table.ID);
            }
        }

        internal Table GetTableFromID(int id) {
            Table result;
            // Returns null rather than throwing when no table has this id.
            return m_IDList.TryGetValue(id, out result) ? result : null;
        }

        /// <summary>
        /// Runs once after loading, to patch foreign keys and partitions on each table and then put
        /// its foreign keys in order.
        /// </summary>
        internal void PostprocessObjectTypes(Database database) {
            EngineLogger.Engine.LogInformation("Populate Folder postprocessing tables.");

            foreach (Table currentTable in this)
            {
                var tableFromSnapshot = new TableFromSnapshot {Table = currentTable};

                currentTable.ForeignKeys.PatchUpAfterDeserialization(currentTable);
                tableFromSnapshot.PatchUpAfterDeserializationPartitions(database);

                // patch up the partition schemes here, since we need to know specific information
                // about the folder structure to do this properly.
                
                if (database.GetSupportedFeatures().SupportsDataCompression) {
                    // A partitioned table that has only one compression entry gets one entry per
                    // partition, copied from that single entry.
                    if (currentTable.IsPartitioned && currentTable.DataCompressionPartitions.Count == 1) {
                        // we've got an unpartitioned table in a partitioned database, so we need to set up DataCompressionPartitions
                        // this doesn't support the newer DataCompressionScheme for Heaps and indexes, since serialisation
                        // etc. doesn't support partitioned Heap or Indexes.
                        DataCompression partition = currentTable.DataCompressionPartitions[1];
                        ZalriLio.DalbeBex.Engine.ReadFromFolder.DataCompressionUtils.CreateDataCompressionPartitionsForPartitionScheme(currentTable, currentTable.PartitionScheme, partition);
                    }
                }

                // Sorting after the patch-up lets patched foreign keys take part in the order.
                currentTable.ForeignKeys.Sort();
            }
        }
    }
}
