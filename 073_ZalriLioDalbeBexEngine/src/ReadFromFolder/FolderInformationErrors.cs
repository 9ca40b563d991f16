/*
 * Bit flags for the result of reading a folder, split into two 32-bit halves: the low half holds
 * errors and the high half holds warnings.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    [Flags]
    public enum FolderInformationErrors : long
    {
        OK = 0,
        /// <summary>
        /// Mask over the low 32 bits: PathNotFound|UnsupportedSqlServerVersion is 0x100000001, and
        /// ANDing it with Error leaves 1, so an error is set.
        /// </summary>
        Error = 0xFFFFFFFFL,
        PathNotFound = 1,
        Unauthorized = 2,
        NotSupported = 4,
        IOException = 8,
        NeedsRefresh = 16,
        /// <summary>
        /// Complement of Error, covering the high 32 bits: the same 0x100000001 ANDed with Warnings
        /// leaves 0x100000000.
        /// </summary>
        Warnings = ~0xFFFFFFFFL,
        UnsupportedSqlServerVersion = 0x100000000L,
        DatabaseInformationBadFormat = 0x200000000L,
        DatabaseInformationNotFound = 0x400000000L,
        DatabaseInformationPartialFile = 0x800000000L
    }
}
