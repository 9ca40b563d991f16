/*
 * Enums for project source type, sync direction and source kind. The ProjectType values are
 * explicit, so reordering the members would not change any member's integer.
 */
namespace DependencyTracker.Core
{
    internal enum ProjectType : int
    {
        SqlServer = 0,
        Database = 1,
        Snapshot = 2,
        Backup = 3,
        Script = 4,
        FileSystem = 5,
    }

    internal enum SyncDirection : int
    {
        Value0 = 0,
        Value1 = 1,
    }

    internal enum SourceKind : int
    {
        Properties = 0,
        Resource = 1,
    }
}
