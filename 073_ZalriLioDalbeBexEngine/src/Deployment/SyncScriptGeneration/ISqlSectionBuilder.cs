/*
 * Builds a section of deployment SQL. It adds statements as batches, optionally wrapped in
 * try/catch, and also adds SET options, error handling and print messages, some of which take
 * deployment Options.
 */
using JetBrains.Annotations;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration {
    internal interface ISqlSectionBuilder {
        void AddBatch([NotNull] IDeploymentScriptStatement statement);

        void AddBatchInTryCatch([NotNull] IDeploymentScriptStatement statement);

        void SetOption(SqlSetOption sqlSetOption, bool value);

        void SetOption(SqlSetOption sqlSetOption, bool value, [NotNull] Options options);

        void AddErrorHandling([NotNull] Options options);

        void AddPrintStatement([NotNull] Options options, string message);
    }
}
