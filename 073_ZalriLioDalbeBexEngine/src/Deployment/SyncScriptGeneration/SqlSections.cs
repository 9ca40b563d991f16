using System.Collections.Generic;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    /// <summary>
    /// A deployment plan: the statements that must run before the transaction, those that may run
    /// inside it, those that must run after it, and the messages raised while planning.
    /// </summary>
    internal class SqlSections : IDeploymentPlan
    {
        public SqlSections(IEnumerable<IDeploymentScriptStatement> preTransactionStatements,
                           IEnumerable<IDeploymentScriptStatement> withinTransactionStatements,
                           IEnumerable<IDeploymentScriptStatement> postTransactionStatements,
                           IEnumerable<IDeploymentMessage> allMessages)
        {
            PreTransactionStatements = preTransactionStatements;
            WithinTransactionStatements = withinTransactionStatements;
            PostTransactionStatements = postTransactionStatements;
            AllMessages = allMessages;
        }

        public IEnumerable<IDeploymentScriptStatement> PreTransactionStatements { get; }

        public IEnumerable<IDeploymentScriptStatement> WithinTransactionStatements { get; }

        public IEnumerable<IDeploymentScriptStatement> PostTransactionStatements { get; }

        public IEnumerable<IDeploymentMessage> AllMessages { get; }

        IEnumerable<Shared.ComparisonInterfaces.Deployment.IDeploymentScriptStatement> IDeploymentPlan.PreTransactionStatementMarkers
        {
            get { return PreTransactionStatements; }
        }

        IEnumerable<Shared.ComparisonInterfaces.Deployment.IDeploymentScriptStatement> IDeploymentPlan.WithinTransactionStatementMarkers
        {
            get { return WithinTransactionStatements; }
        }

        IEnumerable<Shared.ComparisonInterfaces.Deployment.IDeploymentScriptStatement> IDeploymentPlan.PostTransactionStatementMarkers
        {
            get { return PostTransactionStatements; }
        }
    }
}
