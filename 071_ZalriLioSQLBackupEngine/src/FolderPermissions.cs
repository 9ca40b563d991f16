/*
 * Combinable permission flags on a folder, with None as zero.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    [Flags]
    public enum FolderPermissions
    {
        None = 0,
        Read = 1,
        Write = 2,
        Erase = 4,
    }
}
