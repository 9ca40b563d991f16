/*
 * Writes a file table to a snapshot stream: first the fields shared with ordinary tables, then the
 * file-table-specific fields.
 */
using System;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    internal static class FileTableToSnapshot
    {
        internal static void Serialize(FileTable table, NullableBinaryWriter writer)
        {
            TableToSnapshot.Serialize(table, writer);
            writer.Write(table.DirectoryName);
            writer.Write(table.FilenameCollationName);
            // The count goes before the IDs so that a reader knows how many integers follow.
            writer.Write(table.SystemDefinedObjectIDs.Count);
            foreach (int sys in table.SystemDefinedObjectIDs)
            {
                writer.Write(sys);
            }
        }
    }
}
