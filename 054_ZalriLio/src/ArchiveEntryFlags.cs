using System;

partial class ArchiveEntry
{
    EntryFlags flags;
}

/// <summary>
/// Flags stored with each archive entry; written and read back as they are.
/// </summary>
[Flags]
enum EntryFlags : uint
{
    None = 0
}
