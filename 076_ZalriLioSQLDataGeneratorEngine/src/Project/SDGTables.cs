/*
 * A read-only collection of a project's tables that internal code grows and shrinks through
 * AddTable and RemoveTable. Lookups by schema and name follow CaseSensitive, and setting
 * CaseSensitive also pushes the value into each table's field collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class SDGTables : ReadOnlyCollection<SDGTable>
    {
        private bool m_CaseSensitive;

        public SDGTables()
            : this(new List<SDGTable>())
        {}

        public SDGTables(List<SDGTable> innerList)
            : base(innerList)
        {
            SerializationList = innerList;
        }

        internal bool CaseSensitive
        {
            get { return m_CaseSensitive; }
            // Reaches only the tables present now. A table added later through AddTable keeps its
            // own field setting until this is set again.
            set
            {
                m_CaseSensitive = value;
                foreach (var table in SerializationList)
                {
                    table.SDGFields.CaseSensitive = value;
                }
            }
        }

        internal List<SDGTable> SerializationList { get; }

        public SDGTable this[string schema, string name]
        {
            get
            {
                // Returns the first table whose name and schema both match, or null if there is
                // none.
                return Items.FirstOrDefault(table => (string.Compare(table.Name, name, !m_CaseSensitive) == 0)
                                                  && (string.Compare(table.Schema, schema, !m_CaseSensitive) == 0));
            }
        }

        public SDGTable this[SDGTableReference tableReference]
        {
            get { return this[tableReference.Schema, tableReference.Name]; }
        }

        /// <summary>
        /// Uses the same comparison as the indexer, so the index returned points at the table the
        /// indexer would return. Returns -1 if nothing matches.
        /// </summary>
        public int GetTableIndex(string schema, string name)
        {
            for(var idxAt = 0; idxAt < Items.Count; idxAt++)
            {
                if((string.Compare(Items[idxAt].Name, name, !m_CaseSensitive) == 0) &&
                    (string.Compare(Items[idxAt].Schema, schema, !m_CaseSensitive) == 0))
                {
                    return idxAt;
                }
            }

            return -1;
        }

        internal void AddTable(SDGTable sdgTable)
        {
            // Items is the wrapped list, so this also changes SerializationList.
            Items.Add(sdgTable);
        }

        internal void RemoveTable(int index)
        {
            Items.RemoveAt(index);
        }
    }
}
