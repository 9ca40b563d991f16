/*
 * Open is zero, so Expired|Locked gives 3 and Open means no bits.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    [Flags]
    public enum UserAccountStatus
    {
        Open = 0,
        Expired = 0x1,
        Locked = 0x2
    }
}
