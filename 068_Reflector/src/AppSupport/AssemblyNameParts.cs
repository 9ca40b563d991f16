/*
 * Bit flags that choose parts of an assembly name; Everything (0xA7) equals 1|2|4|0x20|0x80, the
 * union of all the other members.
 */
namespace AppSupport
{
    using System;

    [Flags]
    internal enum AssemblyNameParts
    {
        Basic = 1,
        Version = 2,
        Culture = 4,
        ProcessorArchitecture = 0x20,
        Retargetable = 0x80,
        Everything = 0xa7
    }
}
