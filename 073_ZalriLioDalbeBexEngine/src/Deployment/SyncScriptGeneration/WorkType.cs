/*
 * Kind of work done on an object; Rebuild is value 0 and the default.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration {
    internal enum WorkType {
        Rebuild,
        Alter,
        Create,
        Drop,
        Refresh,
        Rename,
    }
}
