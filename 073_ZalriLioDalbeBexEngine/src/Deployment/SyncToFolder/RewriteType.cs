/*
 * Outcome of a rewrite; Delete is value 0 and the default.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder {
    internal enum RewriteType {
        Delete,
        ConcatenateAlteration,
        ConcatenateInsertion,
        Nothing
    }
}
