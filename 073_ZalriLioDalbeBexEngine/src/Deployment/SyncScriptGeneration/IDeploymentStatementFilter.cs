/*
 * Maps one deployment statement to a sequence of statements; the return type allows any count.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    using System.Collections.Generic;

    interface IDeploymentStatementFilter
    {
        IEnumerable<IDeploymentScriptStatement> GetFiltered(IDeploymentScriptStatement statement);
    }
}
