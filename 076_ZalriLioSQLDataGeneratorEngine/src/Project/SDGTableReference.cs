/*
 * Identifies a table by schema and name, together with its temporal flag, its history table name,
 * and case sensitivity copied from the project's database when the reference is created. Matches
 * compares these against a live SDGTable, and FullyQualifiedName gives the display name. Serialize
 * writes the version 2 layout, and Deserialize also reads version 1.
 */
using ZalriLio.Legacy.Serialization;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class SDGTableReference : IZalriLioSerializable
    {
        /// <summary>
        /// Captured at construction or read from data. It decides whether Matches ignores case.
        /// </summary>
        private bool m_CaseSensitive;

        public SDGTableReference()
        {}

        /// <summary>
        /// Needs sdgTable.SDGProject.Database to be reachable, because the case setting comes from
        /// it.
        /// </summary>
        public SDGTableReference(SDGTable sdgTable)
        {
            Name = sdgTable.Name;
            Schema = sdgTable.Schema;
            m_CaseSensitive = sdgTable.SDGProject.Database.CaseSensitive;
            IsTemporal = sdgTable.IsTemporal;
            HistoryTableName = sdgTable.TemporalHistoryTable;
        }

        public string Name { get; private set; }

        public string Schema { get; private set; }

        public string FullyQualifiedName
        {
            get { return SQLUtils.MakeFullyFullyQualifiedName(Schema, Name); }
        }

        public string HistoryTableName { get; private set; }
        public bool IsTemporal { get; private set; }

        /// <summary>
        /// All four must agree. For example, "Orders" matches "orders" only when m_CaseSensitive is
        /// false, and the history names must also compare equal, where null equals only null.
        /// </summary>
        public bool Matches(SDGTable table)
        {
            return string.Compare(table.Name, Name, !m_CaseSensitive) == 0
                && string.Compare(table.Schema, Schema, !m_CaseSensitive) == 0
                && table.IsTemporal == IsTemporal
                && string.Compare(table.TemporalHistoryTable, HistoryTableName, !m_CaseSensitive) == 0;
        }

        public int Version
        {
            get { return 2; }
        }

        private static void AddTypes(ISerializeFormatter formatter)
        {
        }

        /// <summary>
        /// Version 1 has no temporal entries, so IsTemporal stays false and HistoryTableName stays
        /// null. Unknown versions return false without reading anything.
        /// </summary>
        public bool Deserialize(int nVersionId, ISerializeFormatter formatter)
        {
            AddTypes(formatter);
            switch (nVersionId)
            {
                case 1:
                    m_CaseSensitive = formatter.ReadBool("CaseSensitive");
                    Name = formatter.ReadString("Name");
                    Schema = formatter.ReadString("Schema");
                    return true;
                case 2:
                    m_CaseSensitive = formatter.ReadBool("CaseSensitive");
                    Name = formatter.ReadString("Name");
                    Schema = formatter.ReadString("Schema");
                    IsTemporal = formatter.ReadBool("IsTemporal");
                    // The history name is present only for temporal tables, mirroring Serialize.
                    if (IsTemporal)
                    {
                        HistoryTableName = formatter.ReadString("HistoryTableName");
                    }
                    return true;
                default:
                    return false;
            }
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            formatter.Write("CaseSensitive", m_CaseSensitive);
            formatter.Write("Name", Name);
            formatter.Write("Schema", Schema);
            formatter.Write("IsTemporal", IsTemporal);
            if (IsTemporal)
            {
                formatter.Write("HistoryTableName", HistoryTableName);
            }
        }
    }
}
