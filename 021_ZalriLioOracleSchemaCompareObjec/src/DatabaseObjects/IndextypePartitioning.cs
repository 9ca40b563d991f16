/*
 * Range and Hash are bits, so both together give 3.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    [Flags]
    public enum IndextypePartitioning
    {
        None = 0,
        Range = 1,
        Hash = 2
    }
}
