/*
 * Collects statements, each paired with the DeploymentScriptSqlGenerator that renders it, and
 * takes batch markers between them.
 */
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder {
    internal interface IBatchBuilder {
        void AddStatement(IDeploymentScriptStatement statement, DeploymentScriptSqlGenerator sqlGenerator);

        void AddBatchMarker();
    }
}
