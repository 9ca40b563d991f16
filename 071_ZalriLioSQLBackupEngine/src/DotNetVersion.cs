/*
 * Bit flags for .NET Framework versions, so several can be combined.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    [Flags]
    public enum DotNetVersion
    {
        None = 0,
        v2_0 = 1,
        v3_0 = 2,
        v3_5 = 4,
        v4_0CP = 8,
        v4_0FP = 16,
    }
}
