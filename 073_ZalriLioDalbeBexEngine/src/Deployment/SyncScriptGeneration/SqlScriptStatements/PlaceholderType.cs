/*
 * Its only value, BeforeNonTransactionalStatements, is 0 and so also the default.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements {
    internal enum PlaceholderType {
        BeforeNonTransactionalStatements
    }
}
