/*
 * Builds the comment header statements of a deployment script from a product information string.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    using System.Collections.Generic;

    interface IScriptHeaderStatementsGenerator
    {
        IEnumerable<IDeploymentScriptStatement> GetCommentHeaderStatements(string productInfo);
    }
}
