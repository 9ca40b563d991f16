/*
 * Writes a table collection in the layout that TablesFromSnapshot reads back: the generic
 * collection header, then for each table a TableType byte followed by its normal or file-table
 * body.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    internal static class TablesToSnapshot
    {
        public static void Serialize(Tables tables, NullableBinaryWriter writer)
        {
            SerializableCollection<Table>.WriteCollectionToSnapshot(writer, tables, tables.CaseSensitive, tables.Count, Serialize);
        }

        private static void Serialize(NullableBinaryWriter writer, Table value)
        {
            var type = GetTableType(value);
            writer.Write((byte)type);

            switch (type)
            {
                case TableType.Normal:
                    TableToSnapshot.Serialize(value, writer);
                    break;
                case TableType.FileTable:
                    FileTableToSnapshot.Serialize((FileTable)value, writer);
                    break;
            }
        }

        /// <summary>
        /// Only FileTable and its subtypes map to FileTable; every other Table is written as
        /// Normal, so the switch above always matches one case.
        /// </summary>
        private static TableType GetTableType(Table table)
        {
            if (table is FileTable)
            {
                return TableType.FileTable;
            }

            return TableType.Normal;
        }
    }
}
