// Backup.cs imports this namespace; none of the types it holds are used by the files in the tree,
// so the namespace is declared here empty.
namespace ZalriLio.SQLBackup.Engine.Parsers
{
}
