using System.Collections.Generic;

namespace ZalriLio.Shared.ComparisonInterfaces.Deployment
{
    /// <summary>
    /// A planned deployment in three sections (before, within and after the transaction) with the
    /// messages raised while planning it. Its statements are turned into SQL later.
    /// </summary>
    public interface IDeploymentPlan
    {
        IEnumerable<IDeploymentScriptStatement> PreTransactionStatementMarkers { get; }
        IEnumerable<IDeploymentScriptStatement> WithinTransactionStatementMarkers { get; }
        IEnumerable<IDeploymentScriptStatement> PostTransactionStatementMarkers { get; }
        IEnumerable<IDeploymentMessage> AllMessages { get; }
    }
}
